namespace DalneVo.WinSmartCard
{
    /// <summary>
    /// dwEventState and dwCurrentState are bitmasks of the following values:
    /// </summary>
    public enum SCARD_CARD_STATE : uint
    {
        /// <summary>
        /// The application is unaware of the current state, and would like to know.
        /// The use of this value results in an immediate return from state transition monitoring services. 
        /// This is represented by all bits set to zero.
        /// </summary>
        UNAWARE = 0x00000000,

        /// <summary>
        /// The calling application doesn't care how the reader state would change with regards to the
        /// specified card.
        /// </summary>
        IGNORE = 0x00000001,

        /// <summary>
        /// Always set in the dwEventState member upon return, this bit implies that there is a
        /// difference between the state believed by the application, and the known state.
        /// </summary>
        CHANGED = 0x00000002,

        /// <summary>
        /// This implies that the given reader name is not recognized by the Service.
        /// If this bit is set, then SCARD_STATE_CHANGED and SCARD_STATE_IGNORE will also be set.
        /// </summary>
        UNKNOWN = 0x00000004,

        /// <summary>
        /// This implies that the actual card in this reader is not available for use.
        /// </summary>
        UNAVAILABLE = 0x00000008,

        /// <summary>
        /// This means that there is no card in the reader.
        /// If this bit is set, then SCARD_STATE_PRESENT and SCARD_STATE_ATRMATCH will also be set.
        /// </summary>
        EMPTY = 0x00000010,

        /// <summary>
        /// This means that their is a card in the reader.
        /// </summary>
        PRESENT = 0x00000020,


        /// <summary>
        /// This implies that there is a card is in the reader with an ATR matching one of the target cards.
        ///If this bit is set, SCARD_STATE_PRESENT will also be set.
        ///This bit has no meaning to SCardGetStatusChange.
        /// </summary>
        ATRMATCH = 0x00000040,

        /// <summary>
        /// This implies that the card in the reader is allocated for exclusive use by another application.
        ///If this bit is set, SCARD_STATE_PRESENT will also be set.
        ///This bit has no meaning to SCardGetStatusChange.
        /// </summary>
        EXCLUSIVE = 0x00000080,

        /// <summary>
        /// This implies that the card in the reader is in use by one or more other applications, 
        /// but may be connected to in shared mode.
        ///If this bit is set, SCARD_STATE_PRESENT will also be set.
        ///This bit has now meaning to SCardGetStatusChange.
        /// </summary>
        INUSE = 0x00000100,


        /// <summary>
        /// This implies that the card in the reader is unresponsive or not supported by the reader or software.
        /// </summary>
        MUTE = 0x00000200,

        /// <summary>
        /// This implies that the card in the has not been powered.
        /// </summary>
        UNPOWERED = 0x00000400
    }
}

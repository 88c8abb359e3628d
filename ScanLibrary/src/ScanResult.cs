using System.Runtime.InteropServices;

namespace ScanLibrary
{
    /// <summary>
    /// Object with results of scanning
    /// </summary>
    [Guid("32474E55-2C32-47F7-92C6-88004CE38D00")]
    [ComVisible(true)]
    public class ScanResult : IScanResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ScanResult(byte[] frontSide, byte[] backSide, bool readAbility) 
        {
            FrontSide = frontSide;
            BackSide = backSide;
            ReadAbility = readAbility;
        }

    public ScanResult() 
        {
            FrontSide = null;
            BackSide = null;
            ReadAbility = false;
        }

        /// <summary>
        /// Property FrontSide - if ReadAbility is 1 and NumOfPages required is 1 -> FrontSide is null
        /// </summary>
        public byte[] FrontSide { get; set; }    //0

        /// <summary>
        /// Property BackSide  - if ReadAbility is 1 and NumOfPages is 1 FrontSide is null
        /// </summary>
        public byte[] BackSide { get; set; }     //1

        /// <summary>
        /// Property ReadAbility 1 - pages more than one
        /// </summary>
        public bool ReadAbility { get; set; }//index 2

    }
}

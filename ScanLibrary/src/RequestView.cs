/*
 * Represents one row of the scan step list: a document name, request ID, first-page flag and a
 * PageStatus. The PageStatus setter also picks the icon name stored in ImageID, such as iko_Check.
 */
namespace ScanLibrary
{
    /// <summary>
    /// Object used for scanning documents
    /// </summary>
    public class RequestView
    {
        private PageStatus _status;   

        /// <summary>
        /// Every row created through this constructor starts in the Empty state, which leaves
        /// ImageID as an empty string.
        /// </summary>
        public RequestView(string name, int reqID, bool firstPage)
        {
            Name = name;
            ReqID = reqID;
            FirstPage = firstPage;
            Status = PageStatus.Empty;
        }

        public RequestView(string name, int reqID, bool firstPage, PageStatus status)
        {
            Name = name;
            ReqID = reqID;
            FirstPage = firstPage;
            Status = status;
        }

        /// <summary>
        /// Property Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Property ImageIcon
        /// </summary>
        public string ImageID { get; set; }

        /// <summary>
        /// Request ID
        /// </summary>
        public int ReqID { get; set; }
        
        public bool FirstPage { get; set; }

        /// <summary>
        /// Property Status
        /// </summary>
        public PageStatus Status
        {
            get
            {
                return _status;
            }
            // Setting Status always rewrites ImageID, so the icon stays in step with the status:
            // Active gives iko_Arrow_R, Check gives iko_Check, Skip gives iko_Skip, and any other
            // value gives an empty name.
            set
            {

                _status = value; 
                //set imageIcon
                if (value == PageStatus.Active) //aktivna se sipkou
                    this.ImageID = "iko_Arrow_R";
                else
                {
                    if (value == PageStatus.Check) //hotovo s fajkou
                        this.ImageID = "iko_Check";
                    else
                    {
                        if (value == PageStatus.Skip) //preskočená
                            this.ImageID = "iko_Skip";
                        else
                            this.ImageID = "";
                    }
                }
            }
        }
    }

}

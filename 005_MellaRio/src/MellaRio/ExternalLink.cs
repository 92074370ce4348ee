using MellaRio.AppImp.FormulaParse;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

namespace MellaRio
{
    /// <summary>
    /// Represents an object that perform with another excel file.
    /// </summary>
    public class ExternalLink : XlsObject
    {
        /// <summary>
        /// The constructor ignores its parent argument and leaves linkData null, so every member
        /// throws until internal code assigns it.
        /// </summary>
        internal ExternalLinkData linkData;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalLink"/> class.
        /// </summary>
        public ExternalLink(object parent)
        {
        }

        /// <summary>
        /// Gets or sets the data source. 
        /// </summary>
        /// <value>The data source.</value>
        public string DataSource
        {
            get
            {
                // Both accessors delegate to the link data; nothing is cached here.
                return this.linkData.GetDataSource();
            }
            set
            {
                this.linkData.SetDataSource(value);
            }
        }

        /// <summary>
        /// Gets if the object is referred. 
        /// </summary>
        /// <value>A True or False value.</value>
        public bool IsReferred
        {
            get
            {
                return this.linkData.IsReferenced();
            }
        }

        /// <summary>
        /// Gets if the object is visible. 
        /// </summary>
        /// <value>A True or False value.</value>
        public bool IsVisible
        {
            get
            {
                // Only the Hidden kind counts as invisible; every other kind on the book record
                // reads as visible.
                return !(this.linkData.GetBookRecord().GetKind() == CellKind2.Hidden);
            }
        }

        /// <summary>
        /// Adds the external name.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="referTo">The refer to.</param>
        public void AddExternalName(string text, string referTo)
        {
            this.linkData.AddExternalName(text, referTo);
        }
    }
}

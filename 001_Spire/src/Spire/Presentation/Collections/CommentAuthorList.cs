using System;
using System.Collections;

namespace Spire.Presentation.Collections
{
	/// <summary>
	/// Authors collection for presentation
	/// </summary>
    public class CommentAuthorList 
    {
        
        #region Constants

        /// <summary>
        /// CommentAuthors file
        /// </summary>
        internal const string strCommentAutorsLocation = "/ppt/commentAuthors.xml";

		#endregion

		#region Fields

		/// <summary>
		/// Max identifier
		/// </summary>
		internal uint _maxIdentifier;

		/// <summary>
		/// Authors collection
		/// </summary>
		internal ArrayList authors;

        /// <summary>
		/// Document
		/// </summary>
		private PresentationLoader _presentationPart;

        /// <summary>
        /// Source part
        /// </summary>
        private PartEntry _part;

		#endregion

		#region Constructors

		internal CommentAuthorList(PresentationLoader presentationPart)
        {
			_presentationPart = presentationPart;
            authors = new ArrayList();
        }

		#endregion

		#region Properties

        /// <summary>
        /// Gets the number of elements contained in the author collection
        /// </summary>
        public int Count
        {
            get { return authors.Count; }
        }

        /// <summary>
        /// Gets the <see cref="ICommentAuthor"/> element with the specified index.
        /// </summary>
        public ICommentAuthor this[int index]
        {
            get { return (ICommentAuthor)authors[index]; }
        }

		#endregion

        #region Methods

		/// <summary>
		/// Returns true if author with defined initials is exist
		/// </summary>
		/// <param name="initials">User initials</param>
		/// <returns>Is author exist</returns>
		private bool IsExistInitials(string initials)
		{
			foreach (ICommentAuthor author in authors)
			{
				// If finded
				if (author.Initials == initials)
				{
					// Return true
					return true;
				}
			}

			// Return false by default
			return false;
		}

        /// <summary>
        /// Add a new author to the collection
        /// </summary>
        /// <param name="name">Author name</param>
        /// <param name="initials">Author initials</param>
        /// <returns>Returns an object that represents an author</returns>
        public ICommentAuthor AddAuthor(string name, string initials)
        {
            lock (authors.SyncRoot)
            {
                //Get max value
                uint id = this._maxIdentifier++;

				ICommentAuthor comAuthor = null;
                if (false == this.IsExistInitials(initials))
				{
					comAuthor = new AuthorEntry(this._presentationPart, id, name, initials);
					authors.Add(comAuthor);
				}
				else
				{
					throw new Exception(PresentationException.InitialsCannotBeDuplicate);
                }

                return comAuthor;
            }
        }

        ///<summary>
        /// Creates array from collection
        ///</summary>
        public ICommentAuthor[] ToArray()
        {
            return (ICommentAuthor[])authors.ToArray(typeof (ICommentAuthor));
        }

        /// <summary>
        /// Search author by its identifier
        /// </summary>
        internal ICommentAuthor FindById(uint identifier)
        {
            foreach (ICommentAuthor comAuthor in this.authors)
            {
                if (comAuthor.Id == identifier)
                {
                    return comAuthor;
                }
            }

            return null;
        }

        /// <summary>
        /// Search author by its name
        /// </summary>
        public ICommentAuthor[] FindByName(string name)
        {
            ArrayList tempList = new ArrayList();
            foreach (ICommentAuthor author in authors)
            {
                if (author.Name == name)
                {
                    tempList.Add(author);
                }
            }

            return (ICommentAuthor[])tempList.ToArray(typeof(ICommentAuthor));
        }

        /// <summary>
        /// Search author by its name and initials
        /// </summary>
        public ICommentAuthor[] FindByNameAndInitials(string name, string initials)
        {
            ArrayList tempList = new ArrayList();
            foreach (ICommentAuthor author in authors)
            {
                if (author.Name != name) continue;
                if (author.Initials != initials) continue;

                tempList.Add(author);
            }

            return (ICommentAuthor[])tempList.ToArray(typeof(ICommentAuthor));
        }

        /// <summary>
        /// Read comment authors from xml
        /// </summary>
        internal void LoadFromXml(IXmlContainer partUri)
        {
            this._part = partUri.Package;
            this._part.SourceEntity = this;

            ElementNode rootNode = partUri.GetDocumentElement();
            foreach (System.Xml.XmlNode node in rootNode)
            {
                ElementNode xmlChild = node as ElementNode;
                if (xmlChild == null) continue;

                if (xmlChild.LocalName != "sp") continue;

                uint identifier = (uint)xmlChild.GetAttributeOrDefault("id", String.Empty, 0L);

                if (identifier >= this._maxIdentifier)
                {
                    this._maxIdentifier = identifier + 1;
                }

                string name = xmlChild.GetAttribute("name", String.Empty);
                string initials = xmlChild.GetAttributeOrDefault("initials", String.Empty, String.Empty);

                int lastIndex = xmlChild.GetAttributeOrDefault("lastIdx", String.Empty, 1);
                int clrIndex = xmlChild.GetAttributeOrDefault("clrIdx", String.Empty, 0);

                AuthorEntry comAuthor =
                        new AuthorEntry(this._presentationPart, identifier, name, initials, lastIndex, clrIndex);
                comAuthor.ExtensionList.ReadFromXml(xmlChild);

                this.authors.Add(comAuthor);
            }
        }
        
		/// <summary>
		/// Write comment authors to xml
		/// </summary>
        internal void SaveToXml(AllowedFormatType partPresentation, SaveContext savingContext)
		{
			if (this.Count == 0)
			{
				partPresentation.PresentationPart.GetRelationships().DeleteNode(strCommentAutorsLocation);
				return;
			}

			if (this._part == null)
			{
				this._part = new PartEntry(strCommentAutorsLocation);
				this._part.PartName = strCommentAutorsLocation;
				this._part.SourceEntity = this;
				this._part.xmlPath = new PartContent(partPresentation);
				this._part.xmlPath.Package = this._part;
				this._part.xmlPath.LoadXml(strCommentAutorsLocation);

				partPresentation.AddPart(this._part);
			}

			PropertyEntry[] authLastIndexArray = partPresentation.PresentationPart.GetRelationships().GetNodes(strCommentAutorsLocation);
			if (authLastIndexArray.Length == 0)
			{
				partPresentation.PresentationPart.GetRelationships().AddNode(strCommentAutorsLocation, this._part.PartUri);
			}
			else
			{
				authLastIndexArray[0].SetNamespace(this._part.PartUri);
			}

			ElementNode xmlPath = this._part.xmlPath.GetDocumentElement();
			string strNsUri = xmlPath.NamespaceURI;
			xmlPath.RemoveAll();

			int maxIndex = 0;
			foreach (ICommentAuthor author in this)
			{
				ElementNode xmlChild = xmlPath.AppendNode("sp", strNsUri);
				author.CommentsList.Save(savingContext);

				xmlChild.AppendAttribute("id", String.Empty, (long)author.Id);
				xmlChild.AppendAttribute("name", String.Empty, author.Name);
				xmlChild.AppendAttribute("initials", String.Empty, author.Initials);
				xmlChild.AppendAttribute("lastIdx", String.Empty, author.LastIndex);
				int index = author.ColorIndex;
				if (index < 0)
				{
					index = maxIndex + 1;
				}
				if (index > maxIndex)
				{
					maxIndex = index;
				}
				xmlChild.AppendAttribute("clrIdx", String.Empty, index);
			    author.ExtensionList.WriteToXml(xmlChild);
			}
		}

		/// <summary>
		/// Get enumerator by authors list 
		/// </summary>
		/// <returns>Collection enumerator</returns>
		public IEnumerator GetEnumerator()
		{
			return this.authors.GetEnumerator();
		}

		#region Helpers
		
		/// <summary>
		/// Current presentation
		/// </summary>
		public Presentation Presentation
		{
			get { return new Presentation(this._presentationPart); }
		}

		/// <summary>
		/// Prepare for saving
		/// </summary>
		internal void PrepareForSaving(SaveContext savingContext)
		{
			foreach (Shape item in this.authors)
			{
				item.PptxPrepareForSaving(savingContext);
			}

		}
		#endregion
        #endregion
    }
} 

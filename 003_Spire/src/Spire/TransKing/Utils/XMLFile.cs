// Written for this build: the small XML settings file that frmMain saves its project list to.
namespace Spire.TransKing.Utils
{
	using System.Collections;
	using System.Xml;

	/// <summary>
	/// Values kept by section and key in an XML file:
	/// &lt;XMLFile&gt;&lt;Section&gt;&lt;Item Key="k"&gt;value&lt;/Item&gt;...&lt;/Section&gt;&lt;/XMLFile&gt;.
	/// </summary>
	public class XMLFile
	{
		private const string RootName = "XMLFile";
		private const string ItemName = "Item";
		private const string KeyName = "Key";
		private XmlDocument m_Document = new XmlDocument();
		private string m_FileName = string.Empty;

		public XMLFile()
		{
			m_Document.AppendChild(m_Document.CreateElement(RootName));
		}

		/// <summary>Starts an empty file that <see cref="SaveToFile"/> writes to FileName.</summary>
		public XMLFile(string FileName) : this()
		{
			m_FileName = FileName;
		}

		public void LoadFromFile(string FileName)
		{
			m_FileName = FileName;
			m_Document = new XmlDocument();
			m_Document.Load(FileName);
		}

		public void SaveToFile()
		{
			m_Document.Save(m_FileName);
		}

		public void WriteValue(string Section, string Key, string Value)
		{
			XmlElement section = (XmlElement)m_Document.DocumentElement.SelectSingleNode(Section);
			if (section == null)
				section = (XmlElement)m_Document.DocumentElement.AppendChild(m_Document.CreateElement(Section));
			XmlElement item = FindItem(section, Key);
			if (item == null)
			{
				item = (XmlElement)section.AppendChild(m_Document.CreateElement(ItemName));
				item.SetAttribute(KeyName, Key);
			}
			item.InnerText = Value;
		}

		public string ReadValue(string Section, string Key, string Default)
		{
			XmlElement section = (XmlElement)m_Document.DocumentElement.SelectSingleNode(Section);
			XmlElement item = section == null ? null : FindItem(section, Key);
			return item == null ? Default : item.InnerText;
		}

		/// <summary>Puts the keys of a section, in file order, into Keys.</summary>
		public void ReadValues(string Section, ref ArrayList Keys)
		{
			XmlNode section = m_Document.DocumentElement.SelectSingleNode(Section);
			if (section == null)
				return;
			foreach (XmlNode node in section.ChildNodes)
			{
				XmlElement item = node as XmlElement;
				if (item != null && item.Name == ItemName)
					Keys.Add(item.GetAttribute(KeyName));
			}
		}

		private static XmlElement FindItem(XmlElement section, string Key)
		{
			foreach (XmlNode node in section.ChildNodes)
			{
				XmlElement item = node as XmlElement;
				if (item != null && item.Name == ItemName && item.GetAttribute(KeyName) == Key)
					return item;
			}
			return null;
		}
	}
}

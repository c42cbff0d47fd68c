using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;

namespace LANNOLOR.LicSys
{
	/// <summary>
	/// Wraps an in-memory XmlDocument. Edits reach disk only through Save, which writes back to
	/// FileName.
	/// </summary>
	public class LicXmlFile
	{
		XmlDocument xDoc;

		public readonly string FileName;

		/// <summary>
		/// Opens or optionaly creates an XML file.
		/// Throws FileNotFoundException if the file was not found and OpenOrCreate = false;
		/// </summary>
		/// <param name="FileName"></param>
		/// <param name="OpenOrCreate">If true a new file will be created if requiered.</param>
		public LicXmlFile(string FileName, bool OpenOrCreate)
		{
			xDoc = new System.Xml.XmlDocument();
			// With a null resolver, external DTDs and entities are not fetched while loading.
			xDoc.XmlResolver = null;

			if (System.IO.File.Exists(FileName))
			{
				xDoc.Load(FileName);
				// Adds a UTF-8 declaration when the loaded file has none, so a later Save writes
				// one.
				if (!(xDoc.FirstChild is XmlDeclaration))
				{
					XmlDeclaration dec = xDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
					xDoc.InsertBefore(dec, xDoc.DocumentElement);
				}
			}
			else
			{
				if (OpenOrCreate)
				{
					XmlDeclaration dec = xDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
					xDoc.AppendChild(dec);
					XmlElement root = xDoc.CreateElement("XmlRoot");
					xDoc.AppendChild(root);
				}
				else
				{
					throw (new System.IO.FileNotFoundException());
				}
			}

			this.FileName = FileName;
		}

		/// <summary>
		/// Replaces the name of the root element.
		/// Raises an exception if the root name is missing or empty.
		/// </summary>
		/// <param name="NewName"></param>
		public void RenameXmlRoot(string NewName)
		{
			if (string.IsNullOrEmpty(NewName))
			{
				throw (new ArgumentNullException());
			}

			XmlElement Root = xDoc.DocumentElement;

			if (Root.Name != NewName)
			{
				XmlElement NewRoot = xDoc.CreateElement(NewName);
				// ChildNodes is live, so index 0 is always the next remaining child until Root is
				// empty. The old root's attributes are not carried over.
				while (Root.ChildNodes.Count > 0)
				{
					XmlElement el = (XmlElement)(Root.ChildNodes[0]);
					Root.RemoveChild(el);
					NewRoot.AppendChild(el);
				}
				xDoc.ReplaceChild(NewRoot, Root);
			}
		}

		/// <summary>
		/// Writes the XML-document to disk.
		/// </summary>
		public void Save()
		{
			xDoc.Save(FileName);
		}

		/// <summary>
		/// Gets the value of an XML element. Returns DefaultValue if not found.
		/// </summary>
		/// <param name="xPath"></param>
		/// <param name="DefaultValue"></param>
		/// <returns></returns>
		public string GetElementValue(string xPath, string DefaultValue)
		{
			XmlElement root = xDoc.DocumentElement;
			// The path is evaluated relative to the root element. For example, "SelectedProject"
			// matches a direct child of the root.
			XmlElement el = (XmlElement)root.SelectSingleNode(xPath);
			if (el == null)
			{
				return DefaultValue;
			}
			else
			{
				// InnerXml returns markup, so nested tags and escaped characters come back as
				// stored, not as plain text.
				return el.InnerXml;
			}
		}

		/// <summary>
		/// Sets the value of an XML element.
		/// Creates the xPath if missing.
		/// </summary>
		/// <param name="xPath">XPath in the form: i.e. LocationList/List/Location</param>
		/// <param name="NewValue"></param>
		public void SetElementValue(string xPath, string NewValue)
		{
			// A null or empty path does nothing, with no exception.
			if (xPath == null || xPath == "") { return; }

			XmlElement root = xDoc.DocumentElement;
			XmlElement el = (XmlElement)root.SelectSingleNode(xPath);
			if (el != null)
			{
				el.InnerXml = NewValue;
				return;
			}
			else
			{
				char[] delimiterChars = { '/' };
				// Empty segments from a leading or doubled "/" are dropped. Each segment is looked
				// up under the previous one, so "A/B/C" with only A present creates B under A,
				// then C under B.
				string[] words = xPath.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < words.Length; i++)
				{
					el = (XmlElement)root.SelectSingleNode(words[i]);
					if (el == null)
					{
						el = xDoc.CreateElement(words[i]);
						root.AppendChild(el);

						// set value even for the missing tail
						if (i == words.Length - 1)
						{
							el.InnerXml = NewValue;
						}
					}
					root = el;
				}
			}
		}

		/// <summary>
		/// Adds a child element at the specified xPath.
		/// If the xPath doesn't exist, it will be generated.
		/// </summary>
		/// <param name="xPath"></param>
		/// <param name="ChildName"></param>
		/// <param name="Value"></param>
		public void AddChildElement(string xPath, string ChildName, string Value)
		{
			if (xPath == null || xPath == "") { return; }
			if (ChildName == null || ChildName == "") { return; }

			XmlElement root = xDoc.DocumentElement;
			XmlElement el = (XmlElement)root.SelectSingleNode(xPath);
			if (el == null)
			{
				// create xPath
				char[] delimiterChars = { '/' };
				string[] words = xPath.Split(delimiterChars, System.StringSplitOptions.RemoveEmptyEntries);
				for (int i = 0; i < words.Length; i++)
				{
					el = (XmlElement)root.SelectSingleNode(words[i]);
					if (el == null)
					{
						el = xDoc.CreateElement(words[i]);
						root.AppendChild(el);
					}
					root = el;
				}
			}
			else
			{
				root = el;
			}

			// A new child is always appended, even when one with the same name exists, so repeated
			// calls add duplicates.
			el = xDoc.CreateElement(ChildName);
			root.AppendChild(el);
			el.InnerXml = Value;
		}

		/// <summary>
		/// Gets all child values at the specified xPath.
		/// If the ChildName is defined only tags with that name is returned.
		/// </summary>
		/// <param name="xPath"></param>
		/// <param name="ChildName">Optional</param>
		/// <returns></returns>
		public List<string> GetAllChildValues(string xPath, string ChildName)
		{
			List<string> Rtn = new List<string>();
			XmlElement root = xDoc.DocumentElement;
			XmlElement el = (XmlElement)root.SelectSingleNode(xPath);
			if (el == null) { return Rtn; }
			XmlElement Child = null;

			Rtn.Clear();
			bool allChildren = string.IsNullOrEmpty(ChildName);
			// Names are compared case-insensitively through ToUpper. A null or empty ChildName
			// returns every child.
			if (!allChildren) ChildName = ChildName.ToUpper();
			for (int i = 0; i < el.ChildNodes.Count; i++)
			{
				Child = (XmlElement)el.ChildNodes[i];
				if (Child.Name.ToUpper() == ChildName || allChildren)
				{
					Rtn.Add(Child.InnerXml);
				}
			}

			return Rtn;
		}

		/// <summary>
		/// Clears for all xml content
		/// </summary>
		public void Clear(){
			XmlElement root = xDoc.DocumentElement;
			// RemoveAll also drops the root's attributes. The root element itself stays, so later
			// lookups still have a DocumentElement.
			if (root != null) { root.RemoveAll(); }
		}

		/// <summary>
		/// Removes the specified xml element.
		/// </summary>
		/// <param name="xPath"></param>
		/// <param name="RemoveChildrenOnly">If true the specified tag will remain, but all child elements will be removed.</param>
		public void RemoveElement(string xPath, bool RemoveChildrenOnly)
		{
			if (xPath == null || xPath == "") { return; }

			XmlElement root = xDoc.DocumentElement;
			XmlElement el = (XmlElement)root.SelectSingleNode(xPath);
			// The root is never removed, which keeps DocumentElement valid for the other methods.
			if (el == null || el == root) { return; }

			// Removing from the end keeps the indexes of the nodes not yet visited unchanged.
			for (int i = el.ChildNodes.Count - 1; i >= 0; i--)
			{
				el.RemoveChild(el.ChildNodes[i]);
			}

			if (!(RemoveChildrenOnly))
			{
				el.ParentNode.RemoveChild(el);
			}
		}
	}
}

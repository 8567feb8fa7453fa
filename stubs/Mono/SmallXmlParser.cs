// Stand-in for Mono.Xml.SmallXmlParser, which Unity's runtime carried: it hands the reading to
// System.Xml's XmlReader and calls the handler in document order. OnChars gets the name of the
// element that holds the text.
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Mono.Xml
{
	public class SmallXmlParser
	{
		public interface IContentHandler
		{
			void OnStartParsing(SmallXmlParser parser);
			void OnEndParsing(SmallXmlParser parser);
			void OnStartElement(string name, IAttrList attrs);
			void OnEndElement(string name);
			void OnProcessingInstruction(string name, string text);
			void OnChars(string name, string text);
			void OnIgnorableWhitespace(string text);
		}

		public interface IAttrList
		{
			bool IsEmpty { get; }
			string GetValue(int i);
		}

		private class AttrList : List<string>, IAttrList
		{
			public bool IsEmpty
			{
				get { return Count == 0; }
			}

			public string GetValue(int i)
			{
				return this[i];
			}
		}

		public void Parse(TextReader input, IContentHandler handler)
		{
			Stack<string> elements = new Stack<string>();
			handler.OnStartParsing(this);
			using (XmlReader reader = XmlReader.Create(input))
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
					case XmlNodeType.Element:
						string name = reader.Name;
						bool empty = reader.IsEmptyElement;
						AttrList attrs = new AttrList();
						while (reader.MoveToNextAttribute())
						{
							// Only attribute values are kept, so handlers read them by position.
							// Mono's IAttrList also gives each attribute's name.
							attrs.Add(reader.Value);
						}
						handler.OnStartElement(name, attrs);
						if (empty)
						{
							handler.OnEndElement(name);
						}
						else
						{
							elements.Push(name);
						}
						break;
					case XmlNodeType.EndElement:
						handler.OnEndElement(elements.Pop());
						break;
					case XmlNodeType.Text:
					case XmlNodeType.CDATA:
						handler.OnChars(elements.Peek(), reader.Value);
						break;
					case XmlNodeType.Whitespace:
					case XmlNodeType.SignificantWhitespace:
						handler.OnIgnorableWhitespace(reader.Value);
						break;
					case XmlNodeType.ProcessingInstruction:
						handler.OnProcessingInstruction(reader.Name, reader.Value);
						break;
					}
				}
			}
			handler.OnEndParsing(this);
		}
	}
}

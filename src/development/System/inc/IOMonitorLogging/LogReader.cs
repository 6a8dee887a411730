/*
 * Reads a saved trace log in order and raises LogMessageRead once for each event element after the
 * TraceList element. GetFirstEventElement skips the header up to TraceList. Each later
 * ReadOuterXml call returns one event's markup and moves the reader to the next sibling.
 */
using System;
using System.Xml;
using System.IO;

namespace Agilent.TMFramework.InstrumentIO.Tracing
{
	internal class LogReader
	{
		public event LogMessageEventHandler LogMessageRead;
		
		public LogReader()
		{
		}

		/// <summary>
		/// Any failure, including one thrown by a handler, is rethrown as a FileLoadException
		/// carrying the path. The loop ends when a read yields no markup, as at the closing
		/// TraceList tag or on malformed XML.
		/// </summary>
		public void LoadFromFile(string saveFilePath)
		{
			try
			{
				XmlTextReader reader = new XmlTextReader(saveFilePath);
				// With whitespace dropped, the node after each event is the next event or the
				// closing tag.
				reader.WhitespaceHandling= WhitespaceHandling.None;
				reader.XmlResolver = null;

				string eventString = GetFirstEventElement(reader);
				while(eventString.Length>0)
				{
					LogMessage message = new LogMessage(eventString);

					LogMessageEventArgs messageArgs =
						new LogMessageEventArgs(message.MessageSource, message.Type,message);
				
					LogMessageRead(this, messageArgs);
					
					eventString = ReadOuterXmlWrapped(reader);
				}

				reader.Close();
			}
			catch(Exception ex)
			{
				throw new FileLoadException("Could not load log file "+saveFilePath, ex);
			}
		}

		

		/// <summary>
		/// Returns the first element after the TraceList start tag (name compared
		/// case-insensitively), or an empty string if there is none.
		/// </summary>
		private string GetFirstEventElement(XmlTextReader reader)
		{
			string retStr = String.Empty;
			bool headDone = false;
			bool found = false;

			while((!found) && (ReadWrapped(reader)))
			{
				XmlNodeType nType = reader.NodeType;
					
				switch (nType)
				{
					case XmlNodeType.Element:

						if(reader.Name.ToLower().CompareTo("tracelist")==0)
							headDone = true;
						else if(headDone)
						{
							retStr=ReadOuterXmlWrapped(reader);
							found = true;
						}
					
						break;
				}
	
			}

			return retStr;
		}

		private static bool ReadWrapped(XmlTextReader reader)
		{
			try
			{
				return reader.Read();
			}
			catch (Exception e)
			{
				throw new LogReaderException(IOMonitorStrings.LogReaderReadMessage, e);
			}
		}

		private static string ReadOuterXmlWrapped(XmlTextReader reader)
		{
			try
			{
				return reader.ReadOuterXml();
			}
			catch(System.Xml.XmlException)
			{
				return String.Empty;
			}
			catch (Exception e)
			{
				throw new LogReaderException(IOMonitorStrings.LogReaderReadOuterXmlMessage, e);
			}
		}
	}
}

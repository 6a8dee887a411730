/*
 * Holds one trace event parsed from an XML fragment: its source, type and parameters. The form
 * merges an end or exception message into its start message. DumpToXml writes the same Event
 * element and attributes the constructor reads, so saved messages load again.
 */
using System;
using System.Collections;
using System.Xml;

namespace Agilent.TMFramework.InstrumentIO.Tracing
{
	internal class LogMessage : IMessage
	{
		private string m_messageSource=String.Empty;
		private MessageType m_type;
		private ArrayList m_parameters = new ArrayList();

		public string MessageSource
		{
			get { return m_messageSource; }
		}
		public MessageType Type
		{
			get { return m_type; }
		}
		public ArrayList Parameters
		{
			get { return m_parameters; }
		}

		public LogMessage(string eventXml)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(eventXml);
			XmlElement eventElement = document.DocumentElement;

			m_messageSource = eventElement.GetAttribute("Source");
			// Enum.Parse throws ArgumentException when the Type attribute is missing or names no
			// MessageType member.
			m_type = (MessageType)Enum.Parse(typeof(MessageType), eventElement.GetAttribute("Type"));

			foreach(XmlElement element in eventElement.GetElementsByTagName("Parameter"))
				m_parameters.Add(new LogParameter(m_type, element));
		}

		/// <summary>
		/// Each parameter is merged with every exit parameter of the same name; names absent from
		/// the exit message stay unchanged.
		/// </summary>
		public void Merge(LogMessage exitMessage)
		{
			foreach(LogParameter parm in m_parameters)
			{
				foreach(LogParameter exitParm in exitMessage.Parameters)
				{
					if(parm.Name == exitParm.Name)
						parm.Merge(exitParm);
				}
			}
		}

		public void DumpToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("Event");

			writer.WriteAttributeString("Source",MessageSource);
			writer.WriteAttributeString("Type",Type.ToString());

			foreach(LogParameter parm in m_parameters)
				parm.DumpToXml(writer);

			writer.WriteEndElement();
		}
	}
}

/*
 * Parses one parameter of a logged I/O transaction from an XML element, sorts it as scalar, array,
 * buffer or pointer, and formats it for a list view or writes it back as XML. The constructor
 * reads the attributes and the nested Element values. Merge can then attach the matching parameter
 * from the end or exception message. After that, the in-side getters read this instance and the
 * out-side getters fall back to the attached one. Which side applies is decided by the message
 * type passed to the constructor.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;

namespace Agilent.TMFramework.InstrumentIO.Tracing
{
	internal class LogParameter
	{
		private string m_name=String.Empty;
		private string m_type=String.Empty;

		
		/// <summary>
		/// Parameter from the matching exit message, set by Merge; it stays null until then, which
		/// keeps IsMerged false.
		/// </summary>
		private LogParameter m_exitParameter;

		/// <summary>
		/// Raw attribute text of the flags, kept until all attributes are read and then parsed into
		/// the booleans below.
		/// </summary>
		private string m_strIsInParameter=String.Empty;
		private string m_strIsOutParameter=String.Empty;
		private string m_strIsRetval=String.Empty;

		private MessageType m_messageType;

		private bool m_isInParameter;
		private bool m_isOutParameter;
		private bool m_isRetval;

		/// <summary>
		/// Text of the last BinHexValue attribute found among the Element descendants; empty when
		/// there is none.
		/// </summary>
		private string m_binHexValue=String.Empty;

		/// <summary>
		/// One slot per Element descendant, filled in order from Value attributes; slots of
		/// elements without a Value attribute stay null.
		/// </summary>
		private string[] m_values;

		public string Name
		{
			get { return m_name; }
		}
		public string Type
		{
			get { return m_type; }
		}

		public bool IsInParameter
		{
			get { return m_isInParameter; }
		}
		public bool IsOutParameter
		{
			get { return m_isOutParameter; }
		}
		public bool IsRetval
		{
			get { return m_isRetval; }
		}
		public string BinHexValue
		{
			get { return m_binHexValue; }
		}
		public string[] Values
		{
			get { return m_values; }
		}

		/// <summary>
		/// True when either this parameter or the merged exit parameter is flagged as the return
		/// value.
		/// </summary>
		public bool HasReturnValue
		{
			get
			{
				if(IsRetval)
					return true;
				else if(IsMerged && MergedExitParameter.IsRetval)
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// An array whose element type is not a byte type, e.g. "Array_Int32"; "Array_UInt8" counts
		/// as a buffer instead. Outside a start message TypeIn is empty, so this is false.
		/// </summary>
		public bool IsArrayIn
		{
			get
			{
				return ((TypeIn.ToLower().IndexOf("array") > -1) && (TypeIn.ToLower().IndexOf("int8") == -1) && (TypeIn.ToLower().IndexOf("byte") == -1));
			}
		}

		public bool IsArrayOut
		{
			get
			{
				return ((TypeOut.ToLower().IndexOf("array") > -1) && (TypeOut.ToLower().IndexOf("int8") == -1) && (TypeOut.ToLower().IndexOf("byte") == -1));
			}
		}

		public bool IsBufferIn
		{
			get
			{
				return ((TypeIn.ToLower().IndexOf("array") > -1) && ((TypeIn.ToLower().IndexOf("int8") > -1)||(TypeIn.ToLower().IndexOf("byte") > -1) ));
			}
		}

		public bool IsBufferOut
		{
			get
			{
				return ((TypeOut.ToLower().IndexOf("array") > -1) && ((TypeOut.ToLower().IndexOf("int8") > -1)||(TypeOut.ToLower().IndexOf("byte") > -1) ));
			}
		}


		private LogParameter MergedExitParameter
		{
			get { return m_exitParameter; }
		}
		private bool IsMerged
		{
			get { return MergedExitParameter != null; }
		}

		/// <summary>
		/// In flags count only on the start message, while out and retval flags count only on end
		/// or exception messages.
		/// </summary>
		private bool IsInParam
		{
			get{ return ((m_messageType == MessageType.TransactionInvokeStart) && (IsInParameter));}
		}

		private bool IsOutParam
		{
			get{ return ( ((m_messageType == MessageType.TransactionInvokeEnd)||(m_messageType == MessageType.TransactionInvokeException)) 
				            && (IsOutParameter));}
		}

		private bool IsMergedOutParam
		{
			get{ return ((IsMerged) && (MergedExitParameter.IsOutParam));}
		}

		private bool IsReturnValue
		{
			get{ return ( ((m_messageType == MessageType.TransactionInvokeEnd)||(m_messageType == MessageType.TransactionInvokeException)) && (IsRetval));}
		}

		private string TypeIn
		{
			get
			{
				if(!IsInParam)
					return "";

				return Type;
			}
		}

		/// <summary>
		/// Falls back to the merged exit parameter, so a start-message parameter can report its
		/// out-side type after Merge.
		/// </summary>
		private string TypeOut
		{
			get
			{
				if(!IsOutParam)
				{
					if(IsMergedOutParam)
						return MergedExitParameter.Type;
					else
						return "";
				}

				return Type;
			}
		}

		/// <summary>
		/// Strips the array prefix to leave the element type, e.g. "Array_Int32" gives "Int32" and
		/// "Array-&gt;Real64" gives "Real64". The match ignores case, but the cut keeps the
		/// original casing.
		/// </summary>
		private string ScalarTypeIn
		{
			get
			{
				string tmpType = TypeIn;

				if(TypeIn.ToLower().StartsWith("array->"))
					tmpType = TypeIn.Substring(7);
				else if(TypeIn.ToLower().StartsWith("array_"))
					tmpType = TypeIn.Substring(6);

				return tmpType;
			}
		}

		private string ScalarTypeOut
		{
			get
			{
				string tmpType = TypeOut;

				if(TypeOut.ToLower().StartsWith("array->"))
					tmpType = TypeOut.Substring(7);
				else if(TypeOut.ToLower().StartsWith("array_"))
					tmpType = TypeOut.Substring(6);

				return tmpType;
			}
		}

		/// <summary>
		/// A type mentioning void or pointer is shown with a leading asterisk and never gets
		/// brackets.
		/// </summary>
		private bool IsPointerIn
		{
			get
			{
				return (TypeIn.ToLower().IndexOf("void") >-1) || (TypeIn.ToLower().IndexOf("pointer") > -1);
			}
		}

		private bool IsPointerOut
		{
			get
			{
				return (TypeOut.ToLower().IndexOf("void") >-1) || (TypeOut.ToLower().IndexOf("pointer") > -1);
			}
		}

		/// <summary>
		/// Gives an empty array instead of Values unless this is an in parameter of a start
		/// message.
		/// </summary>
		private string[] ValuesIn
		{
			get
			{
				if(!IsInParam)
					return new string[0];

				return Values;
			}
		}

		private string[] ValuesOut
		{
			get
			{
				if(!IsOutParam)
				{
					if(IsMergedOutParam)
						return MergedExitParameter.Values;
					else
						return new string[0];
				}

				return Values;
			}
		}

		private string BinHexValueIn
		{
			get
			{
				if(!IsInParam)
					return "";

				return BinHexValue;
			}
		}

		private string BinHexValueOut
		{
			get
			{
				if(!IsOutParam)
				{
					if(IsMergedOutParam)
						return MergedExitParameter.BinHexValue;
					else
						return "";
				}

				return BinHexValue;
			}
		}
		/// <summary>
		/// Attribute names are matched case-insensitively, and unknown names are ignored.
		/// </summary>
		public LogParameter(MessageType type, XmlElement xmlElement)
		{
			m_messageType = type;

			XmlAttributeCollection parmAttributeCollection = xmlElement.Attributes;

			foreach(XmlAttribute att in parmAttributeCollection)
			{
				switch(att.Name.ToLower())
				{
					case "name":
						m_name=att.Value;
						break;
					case "paramtype":
						m_type=att.Value;
						break;
					case "inparam":
						m_strIsInParameter = att.Value;
						break;
					case "outparam":
						m_strIsOutParameter = att.Value;
						break;
					case "retval":
						m_strIsRetval = att.Value;
						break;
				}

			}

			// A missing or non-boolean flag makes Boolean.Parse throw; the exception is swallowed,
			// so the flag stays false.
			try
			{
				m_isInParameter=Boolean.Parse(m_strIsInParameter);
			}catch{}

			try
			{
				m_isOutParameter=Boolean.Parse(m_strIsOutParameter);
			}catch{}

			try
			{
				m_isRetval=Boolean.Parse(m_strIsRetval);
			}catch{}

			GetParameterValue(xmlElement);
		}
		
		private void GetParameterValue(XmlElement xmlElement)
		{
			// Searches all descendants named Element, not only direct children.
			XmlNodeList elementList = xmlElement.GetElementsByTagName("Element");

			if(elementList.Count>0)
			{
				int i=0;
				m_values = new string[elementList.Count];
				//Set the scalar value first, cause from the flash, the scalar value may also apear as array element
				foreach(XmlElement element in elementList)
				{
					XmlAttributeCollection attributeCollection = element.Attributes;
					
					foreach(XmlAttribute att in attributeCollection)
					{
						switch(att.Name.ToLower())
						{
							case "value":
								// Each Value attribute goes into the next slot, so i counts only
								// the elements that carry one.
								if((!m_type.ToLower().EndsWith("array") ) ||(elementList.Count==1)) //if it is a scalar
									m_values[i++]=att.Value;
								else //if it is an array
									m_values[i++]=att.Value;

								if( (m_type.ToLower().IndexOf("byte") >-1) || (m_type.ToLower().IndexOf("int8") >-1) || (m_type.ToLower().IndexOf("uint8") >-1) )//if it is a byte array or byte this element is the binhexvalue of the total byte array 
								{
									if(m_type.ToLower().EndsWith("array"))//Array of bytes
										continue;
								}
								
								break;
							// A later BinHexValue overwrites an earlier one, so the last one found
							// is kept.
							case "binhexvalue":
								m_binHexValue = att.Value;//value of the buffer element

								if( (m_type.ToLower().IndexOf("byte") >-1) || (m_type.ToLower().IndexOf("int8") >-1) || (m_type.ToLower().IndexOf("uint8") >-1) )//if it is a byte array or byte this element is the binhexvalue of the total byte array 
								{
									if(m_type.ToLower().EndsWith("array"))//Array of bytes
										break;
								}
								break;
						}
					
					}
				}
			}
			else
				m_values =new string[0];//Initial an array without element
		}

		/// <summary>
		/// Stores the exit parameter by reference. The out-side getters, DisplayType and
		/// GetParameterListViewItem then read its type, values and binhex text.
		/// </summary>
		public void Merge(LogParameter exitParm)
		{
			m_exitParameter = exitParm;
		}

		/// <summary>
		/// displayOut selects the out side, own or merged; otherwise the in side of a start message
		/// is used. Buffers are excluded because GetBinHexValueForDisplay shows them. Returns the
		/// first value, or an empty string.
		/// </summary>
		public string GetScalarValueForDisplay(bool displayOut)
		{
			bool display_in = !displayOut;//stupid,but easy to understand

			if(displayOut)
				if((IsOutParam)||(IsMergedOutParam))
					if((!IsBufferOut) && (ValuesOut.Length>0))
						return ValuesOut[0];

			if(display_in)
				if( (IsInParam) && (!IsBufferIn) && (ValuesIn.Length>0) )
					return ValuesIn[0];

			return "";
		}

		/// <summary>
		/// Out-side values take precedence, so an inout array shows its returned contents.
		/// </summary>
		public string[] GetArrayValues()
		{
			if(IsArrayOut)
				return ValuesOut;
			else if(IsArrayIn)
				return ValuesIn;
			else
				return new string[0];
		}

		/// <summary>
		/// Returns binhex text only when the chosen side is a byte array; otherwise returns an
		/// empty string.
		/// </summary>
		public string GetBinHexValueForDisplay(bool displayOut)
		{
			bool display_in = !displayOut;//stupid,but easy to understand

			if(displayOut)
				if(IsBufferOut)
					return BinHexValueOut;

			if(display_in)
				if(IsBufferIn)
					return BinHexValueIn;

			return "";
		}

		/// <summary>
		/// Built from a prefix plus the type of each side. For example, an in parameter
		/// "Array_Int32" on a start message, merged with an out parameter of type "Int32", gives
		/// "inout: Int32[]/Int32".
		/// </summary>
		public string DisplayType
		{
			get
			{
				string strType = "";

				if (IsRetval)
				{
					strType = "ret: " + DisplayTypeOut;
				}
				else if ((IsInParam) && ((IsOutParam) || (IsMergedOutParam)))
				{
					strType = "inout: " + DisplayTypeIn + "/" + DisplayTypeOut;
				}
				else if (IsInParam)
						strType = "in: " + DisplayTypeIn;
				else if ((IsOutParam) || (IsMergedOutParam))
					strType = "out: " + DisplayTypeOut;

				return strType;
			}
		}


		private string DisplayTypeIn
		{
			get
			{
				string strType = String.Empty;

				if(IsPointerIn)
					strType += "*";

				strType += ScalarTypeIn;

				if( !IsPointerIn)
					if(IsArrayIn)
						strType +="[]";

				return strType;
			}
		}

		private string DisplayTypeOut
		{
			get
			{
				string strType = String.Empty;

				if(IsPointerOut)
					strType += "*";

				strType += ScalarTypeOut;
			
				if( !IsPointerOut)
					if(IsArrayOut)
						strType +="[]";

				return strType;
			}
		}

		/// <summary>
		/// Builds a row with an empty text column followed by Name, DisplayType and value subitems.
		/// A buffer is tried first, then an array, then a scalar, each preferring the out side.
		/// Image 1 and blue text mark buffers and arrays.
		/// </summary>
		public ListViewItem GetParameterListViewItem()
		{
			ListViewItem pitem = new ListViewItem();

			pitem.ImageIndex = 0;

			pitem.Text = "";

			pitem.SubItems.Add(Name);

			pitem.SubItems.Add(DisplayType);
			string binhexvalue = GetBinHexValueForDisplay(true);
			if(binhexvalue=="")
				binhexvalue=GetBinHexValueForDisplay(false);

			
			if(binhexvalue!="")
			{
				if (binhexvalue.Length>0)
					binhexvalue=MessageUtilities.BinHexToString(binhexvalue);

				pitem.ImageIndex = 1;
				pitem.Text = "Buffer";
				pitem.ForeColor = Color.Blue;

				pitem.SubItems.Add(binhexvalue);

				return pitem;
			}

			string[] values = GetArrayValues();
			if(values.Length>0)
			{
				pitem.ImageIndex = 1;
				pitem.Text = "Array";
				pitem.ForeColor = Color.Blue;

				// Arrays show only the first element followed by dots.
				pitem.SubItems.Add(values[0]+"......");

				return pitem;
			}

			string value = GetScalarValueForDisplay(true);
			if(value =="")
				value=GetScalarValueForDisplay(false);

			pitem.SubItems.Add(value);
			
			return pitem;
		}

		/// <summary>
		/// Writes this instance's own name, flags, type and values, using the attribute names the
		/// constructor reads. The merged exit parameter is not written.
		/// </summary>
		public void DumpToXml(XmlTextWriter writer)
		{
			writer.WriteStartElement("Parameter");

			writer.WriteAttributeString("Name",Name);
			writer.WriteAttributeString("RetVal",IsRetval.ToString());
			writer.WriteAttributeString("InParam",IsInParameter.ToString());
			writer.WriteAttributeString("OutParam",IsOutParameter.ToString());
			writer.WriteAttributeString("ParamType",Type);

			DumpValueToXml(writer);
						
			writer.WriteEndElement();
		}

		private void DumpValueToXml(XmlTextWriter writer)
		{
			// Binhex text takes precedence and is written as a single Element; otherwise one
			// Element is written per value.
			if(BinHexValue!="")
			{
				writer.WriteStartElement("Element");
				writer.WriteAttributeString("BinHexValue",BinHexValue);
				writer.WriteEndElement();
			}
			else if(Values.Length>0)
			{
				foreach(string val in Values)
				{
					writer.WriteStartElement("Element");
					writer.WriteAttributeString("Value",val);
					writer.WriteEndElement();
				}
			}

			writer.Flush();
		}
	}

}

/*
 * Shows a trace file of instrument IO calls as two lists: each event read becomes a row in the
 * upper message list, and selecting a row fills the lower list with that message's parameters.
 * LoadFile clears all state and then handles LogReader's per-message events in OnLogMessageRead.
 * That method pairs each end or exception message with the newest unmatched start message from the
 * same source and merges it in. SaveFile writes the rows' messages back as XML that LoadFile reads
 * again.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Agilent.TMFramework.InstrumentIO.Tracing
{
	internal class IOMonitorForm : Form
	{
		private const string FileFilter = "Trace files (*.xml)|*.xml|All files (*.*)|*.*";

		private ListView m_messageListView = new ListView();
		private ListView m_parameterListView = new ListView();

		/// <summary>
		/// Start messages still waiting for their end or exception message, in arrival order.
		/// </summary>
		private ArrayList m_unmergedStartMessages = new ArrayList();

		public IOMonitorForm()
		{
			Text = "IO Monitor";
			Width = 800;
			Height = 600;

			m_parameterListView.Dock = DockStyle.Fill;
			m_parameterListView.View = View.Details;
			m_parameterListView.Columns.Add(String.Empty, 60);
			m_parameterListView.Columns.Add("Name", 150);
			m_parameterListView.Columns.Add("Type", 250);
			m_parameterListView.Columns.Add("Value", 300);

			m_messageListView.Dock = DockStyle.Top;
			m_messageListView.Height = 250;
			m_messageListView.View = View.Details;
			m_messageListView.FullRowSelect = true;
			m_messageListView.HideSelection = false;
			m_messageListView.MultiSelect = false;
			m_messageListView.Columns.Add("Source", 250);
			m_messageListView.Columns.Add("Type", 250);
			m_messageListView.SelectedIndexChanged += new EventHandler(OnMessageSelected);

			// The Fill view is added before the Top-docked one so it gets only the space the
			// message list leaves; the tests also rely on this order, taking index 1 as the
			// message list and index 0 as the parameter list.
			Controls.Add(m_parameterListView);
			Controls.Add(m_messageListView);

			MenuItem fileMenu = new MenuItem("&File");
			fileMenu.MenuItems.Add("&Open...", new EventHandler(OnOpen));
			fileMenu.MenuItems.Add("Save &As...", new EventHandler(OnSaveAs));
			Menu = new MainMenu(new MenuItem[] { fileMenu });
		}

		public void LoadFile(string path)
		{
			m_messageListView.Items.Clear();
			m_parameterListView.Items.Clear();
			m_unmergedStartMessages.Clear();

			LogReader reader = new LogReader();
			reader.LogMessageRead += new LogMessageEventHandler(OnLogMessageRead);

			try
			{
				reader.LoadFromFile(path);
			}
			catch(FileLoadException ex)
			{
				MessageBox.Show(ex.Message + "\n" + ex.InnerException.Message, Text);
			}
		}

		public void SaveFile(string path)
		{
			XmlTextWriter writer = new XmlTextWriter(path, Encoding.UTF8);
			writer.Formatting = Formatting.Indented;

			writer.WriteStartElement("TraceList");

			// Start messages were changed in place by Merge, so the file holds the merged
			// parameters.
			foreach(ListViewItem item in m_messageListView.Items)
				((LogMessage)item.Tag).DumpToXml(writer);

			writer.WriteEndElement();
			writer.Close();
		}

		private void OnLogMessageRead(object sender, LogMessageEventArgs e)
		{
			LogMessage message = (LogMessage)e.Message;

			if(e.MessageType == MessageType.TransactionInvokeStart)
				m_unmergedStartMessages.Add(message);
			else
			{
				// Searching backwards pairs nested calls: with starts A, B, A pending, an end from
				// A merges into the A at index 2. An end with no pending start stays unmerged.
				for(int i=m_unmergedStartMessages.Count-1; i>=0; i--)
				{
					LogMessage startMessage = (LogMessage)m_unmergedStartMessages[i];

					if(startMessage.MessageSource == e.MessageSource)
					{
						startMessage.Merge(message);
						m_unmergedStartMessages.RemoveAt(i);
						break;
					}
				}
			}

			// Every message gets a row, merged end messages included; Tag keeps the message for
			// selecting and saving.
			ListViewItem item = new ListViewItem(e.MessageSource);
			item.SubItems.Add(e.MessageType.ToString());
			item.Tag = message;
			m_messageListView.Items.Add(item);
		}

		private void OnMessageSelected(object sender, EventArgs e)
		{
			m_parameterListView.Items.Clear();

			// The event also fires when the selection is cleared, which leaves the parameter list
			// empty.
			if(m_messageListView.SelectedItems.Count == 0)
				return;

			LogMessage message = (LogMessage)m_messageListView.SelectedItems[0].Tag;

			foreach(LogParameter parm in message.Parameters)
				m_parameterListView.Items.Add(parm.GetParameterListViewItem());
		}

		private void OnOpen(object sender, EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = FileFilter;

			if(dialog.ShowDialog(this) == DialogResult.OK)
				LoadFile(dialog.FileName);
		}

		private void OnSaveAs(object sender, EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = FileFilter;

			if(dialog.ShowDialog(this) == DialogResult.OK)
				SaveFile(dialog.FileName);
		}

		[STAThread]
		static void Main(string[] args)
		{
			IOMonitorForm form = new IOMonitorForm();

			if(args.Length > 0)
				form.LoadFile(args[0]);

			Application.Run(form);
		}
	}
}

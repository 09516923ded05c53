/*
 * Lets the user pick a detected modem, connect to it through LibXMS2, and then work with the
 * device: read phone details, list and delete stored SMS messages, browse and edit phone books,
 * and compose messages to send or save. InitStuff fills the modem drop-down, and choosing an entry
 * sets currentModem. startCommunication creates the XMS object, initializes it and keeps its
 * ICommunicator in comm. Every later handler talks to the device through comm, so it works only
 * after a successful Start; the message and phone book toolbars stay disabled until then. Menu
 * choices are held in fields such as currentMS, currentMF and currentPB and applied to the device
 * only when an action runs.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using LanteRia.LibXMS2;
using LanteRia.LibXMS2.Communicators.Basic;
using AlviTo.MyExams.Properties;

namespace AlviTo.MyExams
{
    internal class MainForm : System.Windows.Forms.Form
    {
        #region Attributes

        /// <summary>
        /// Modem chosen in the drop-down; btnModemsClicked sets it and startCommunication hands it
        /// to xms.
        /// </summary>
        private Modem currentModem = null;
        /// <summary>
        /// Created on the first Start press, reused on later presses, and disposed in Dispose.
        /// </summary>
        private LanteRia.LibXMS2.XMS xms = null;
        /// <summary>
        /// Communicator obtained after Initialize succeeds; null until then, and the source of
        /// every device call in the handlers.
        /// </summary>
        private ICommunicator comm = null;
        /// <summary>
        /// Store chosen in the Message Store menu; it is sent to the device only when Fetch runs.
        /// </summary>
        private MessageStore currentMS = MessageStore.SIM;
        /// <summary>
        /// Store the listed messages were fetched from. deleteSM switches the device back to it,
        /// because saveMessage can select a different store in the meantime.
        /// </summary>
        private MessageStore listedMS = MessageStore.SIM;
        /// <summary>
        /// Folder chosen in the Message Folder menu and passed to GetMessages on Fetch.
        /// </summary>
        private MessageFolder currentMF = MessageFolder.Read;
        /// <summary>
        /// Tag of the last phone book that loaded without error. addContact reselects it before
        /// writing and accepts only "ME" or "SM". It starts as "SM", so adding works before any
        /// book has been chosen.
        /// </summary>
        private string currentPB = "SM";

        #endregion Attributes

        #region Controls

        /// <summary>
        /// Holds one menu item per modem found in InitStuff; it is disabled once a connection
        /// starts.
        /// </summary>
        private System.Windows.Forms.ToolStripDropDownButton cmbModems;
        private System.Windows.Forms.ToolStripPanel leftRaftingContainer;
        private System.Windows.Forms.ToolStripPanel rightRaftingContainer;
        private System.Windows.Forms.ToolStripPanel bottomRaftingContainer;
        private System.Windows.Forms.ToolStripLabel lblModem;
        /// <summary>
        /// Enabled only while the chosen modem reports a true Status.
        /// </summary>
        private System.Windows.Forms.ToolStripButton btnStart;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabbedPane;
        private System.Windows.Forms.TabPage tabPhoneInfo;
        private System.Windows.Forms.TabPage tabMessages;
        private System.Windows.Forms.TextBox txtPhoneInfo;
        private System.Windows.Forms.ToolStripMenuItem phoneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sIMToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolsMessages;
        private System.Windows.Forms.ToolStripDropDownButton messageFolderToolStripButton;
        private System.Windows.Forms.ToolStripMenuItem readToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unreadToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unsentToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton fetchToolStripButton;
        private System.Windows.Forms.ListView listMessages;
        private System.Windows.Forms.ToolStripLabel lblStatusMsg;
        private System.Windows.Forms.TabPage tabPB;
        private System.Windows.Forms.ListView listPB;
        private System.Windows.Forms.ToolStripDropDownButton phoneBookToolStripButton;
        private System.Windows.Forms.ToolStrip toolsPB;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Item order matters: saveMessage and sendSM cast the selected index straight to
        /// EncodingType, so GSM, OCTET and UCS2 map to values 0, 1 and 2.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbEncoding;
        private System.Windows.Forms.TextBox txtMessage;
        private System.Windows.Forms.TextBox txtTO;
        /// <summary>
        /// Index 0 to 3 is cast to MessageClass by position, so reordering these items changes the
        /// class that is sent.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbClass;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.CheckBox chkDelivery;
        /// <summary>
        /// Its text is turned into a MessageStore by GetMsgStore when saving.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbMessageStore;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ToolStripTextBox txtName;
        private System.Windows.Forms.ToolStripTextBox txtPhone;
        private System.Windows.Forms.ToolStripButton btnAddContact;
        private System.Windows.Forms.ToolStripTextBox txtLocation;

        #endregion Controls

        #region Constructors

        /// <summary>
        /// The order is required: InitStuff adds items to cmbModems, which exists only after
        /// InitializeComponent has run.
        /// </summary>
        public MainForm()
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
            this.InitStuff();
        }

        #endregion Constructors

       #region Private Methods

        /// <summary>
        /// Initialise your stuff
        /// </summary>
        private void InitStuff()
        {
            // Each modem becomes a menu item whose Tag keeps the Modem object, so the shared click
            // handler can recover it from the sender.
            System.Collections.ICollection modems = Modem.GetModems();
            ToolStripMenuItem aModem;
            foreach(Modem info in modems)
            {
                aModem = new ToolStripMenuItem();
                aModem.AutoToolTip = true;
                // Concatenating with an empty string gives the modem's string form as the display
                // text.
                aModem.Text = info+"";
                aModem.ToolTipText = "Select "+aModem.Text;
                aModem.Tag = info;
                aModem.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                aModem.Image = Resources.Phone;
                // All modem items share one handler, which tells them apart by sender.
                aModem.Click += new System.EventHandler(this.btnModemsClicked);
                this.cmbModems.DropDownItems.Add(aModem);
            }
        }

        /// <summary>
        /// Records the chosen modem and shows its state. Nothing connects here; that waits for the
        /// Start button.
        /// </summary>
        private void btnModemsClicked(object sender, System.EventArgs e)
        {
            ToolStripMenuItem aModem = sender as ToolStripMenuItem;
            Modem modemInfo = aModem.Tag as Modem;
            this.currentModem = modemInfo;
            // The label text carries the modem and an OK or error suffix, and the tooltip then
            // repeats that suffix after the label text.
            this.lblModem.Text = modemInfo+" - "+(this.currentModem.Status?"OK":"Not Present or Error");
            this.lblModem.ToolTipText = "Selected Modem: "+this.lblModem.Text+" - "+
                (this.currentModem.Status?"OK":"Not Present or Error");
            // Start is offered only for a modem whose Status is true, so startCommunication sees
            // only such a modem when it is reached through the button.
            if(modemInfo.Status)
                this.btnStart.Enabled = true;
            else
                this.btnStart.Enabled = false;
        }

        /// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmbModems = new ToolStripDropDownButton();
            this.lblModem = new ToolStripLabel();
            this.btnStart = new ToolStripButton();
            this.phoneToolStripMenuItem = new ToolStripMenuItem();
            this.sIMToolStripMenuItem = new ToolStripMenuItem();
            this.cmbMessageStore = new System.Windows.Forms.ComboBox();
            this.chkDelivery = new System.Windows.Forms.CheckBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.cmbClass = new System.Windows.Forms.ComboBox();
            this.cmbEncoding = new System.Windows.Forms.ComboBox();
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.txtTO = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.toolsPB = new ToolStrip();
            this.phoneBookToolStripButton = new ToolStripDropDownButton();
            this.txtLocation = new ToolStripTextBox();
            this.txtName = new ToolStripTextBox();
            this.txtPhone = new ToolStripTextBox();
            this.btnAddContact = new ToolStripButton();
            this.toolsMessages = new ToolStrip();
            this.messageFolderToolStripButton = new ToolStripDropDownButton();
            this.readToolStripMenuItem = new ToolStripMenuItem();
            this.unreadToolStripMenuItem = new ToolStripMenuItem();
            this.sentToolStripMenuItem = new ToolStripMenuItem();
            this.unsentToolStripMenuItem = new ToolStripMenuItem();
            this.fetchToolStripButton = new ToolStripButton();
            this.lblStatusMsg = new ToolStripLabel();
            this.leftRaftingContainer = new ToolStripPanel();
            this.rightRaftingContainer = new ToolStripPanel();
            this.bottomRaftingContainer = new ToolStripPanel();
            this.tabbedPane = new System.Windows.Forms.TabControl();
            this.tabPhoneInfo = new System.Windows.Forms.TabPage();
            this.txtPhoneInfo = new System.Windows.Forms.TextBox();
            this.tabMessages = new System.Windows.Forms.TabPage();
            this.listMessages = new System.Windows.Forms.ListView();
            this.tabPB = new System.Windows.Forms.TabPage();
            this.listPB = new System.Windows.Forms.ListView();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ToolStrip topToolStrip = new ToolStrip();
            ToolStripPanel topRaftingContainer = new ToolStripPanel();
            ToolStripDropDownButton messageStoreToolStripButton = new ToolStripDropDownButton();
            ColumnHeader columnHeader1 = new System.Windows.Forms.ColumnHeader("");
            ColumnHeader columnHeader2 = new System.Windows.Forms.ColumnHeader("");
            ColumnHeader columnHeader3 = new System.Windows.Forms.ColumnHeader("");
            ColumnHeader columnHeader4 = new System.Windows.Forms.ColumnHeader("");
            ColumnHeader columnHeader5 = new System.Windows.Forms.ColumnHeader("");
            ToolStripMenuItem phoneToolStripMenuItems = new ToolStripMenuItem();
            ToolStripMenuItem pBToolStripMenuItems = new ToolStripMenuItem();
            ToolStripSeparator toolStripSeparator1 = new ToolStripSeparator();
            ToolStripMenuItem missedCallsToolStripMenuItem = new ToolStripMenuItem();
            ToolStripMenuItem dialledCallsToolStripMenuItem = new ToolStripMenuItem();
            ToolStripMenuItem receivedCallsToolStripMenuItem = new ToolStripMenuItem();
            ToolStripSeparator toolStripSeparator2 = new ToolStripSeparator();
            ToolStripMenuItem fixedDiallingToolStripMenuItem = new ToolStripMenuItem();
            ColumnHeader columnHeader11 = new System.Windows.Forms.ColumnHeader("");
            ColumnHeader columnHeader12 = new System.Windows.Forms.ColumnHeader("");
            ColumnHeader columnHeader13 = new System.Windows.Forms.ColumnHeader("");
            TabPage tabComposer = new System.Windows.Forms.TabPage();
            Label label5 = new System.Windows.Forms.Label();
            Label label4 = new System.Windows.Forms.Label();
            Label label3 = new System.Windows.Forms.Label();
            Label label1 = new System.Windows.Forms.Label();
            ColumnHeader columnHeader10 = new System.Windows.Forms.ColumnHeader("");
            ContextMenuStrip ctxMessages = new ContextMenuStrip(this.components);
            ToolStripMenuItem mctxMsgDelete = new ToolStripMenuItem();
            ContextMenuStrip ctxPBDeletePB = new ContextMenuStrip(this.components);
            ToolStripMenuItem mctxPBDeletePB = new ToolStripMenuItem();
            topToolStrip.SuspendLayout();
            topRaftingContainer.SuspendLayout();
            tabComposer.SuspendLayout();
            ctxMessages.SuspendLayout();
            ctxPBDeletePB.SuspendLayout();
            this.toolsPB.SuspendLayout();
            this.toolsMessages.SuspendLayout();
            this.tabbedPane.SuspendLayout();
            this.tabPhoneInfo.SuspendLayout();
            this.tabMessages.SuspendLayout();
            this.tabPB.SuspendLayout();
            this.SuspendLayout();
            // 
            // myToolStrip
            // 
            topToolStrip.Items.AddRange(new ToolStripItem[] {
															this.cmbModems,
															this.lblModem,
															this.btnStart});
            topToolStrip.Location = new System.Drawing.Point(0, 0);
            topToolStrip.Name = "myToolStrip";
            topToolStrip.Stretch = true;
            topToolStrip.Size = new System.Drawing.Size(194, 53);
            topToolStrip.TabIndex = 0;
            // 
            // listofModemsToolStripDropDownButton
            // 
            this.cmbModems.Name = "cmbModems";
            this.cmbModems.Text = "List of Modems";
            // 
            // lblModem
            // 
            this.lblModem.Name = "lblModem";
            // 
            // startToolStripButton
            // 
            this.btnStart.Enabled = false;
            this.btnStart.Name = "btnStart";
            this.btnStart.Text = "Start Connection";
            this.btnStart.Click += new System.EventHandler(this.startCommunication);
            // 
            // topRaftingContainer
            // 
            topRaftingContainer.Controls.Add(topToolStrip);
            topRaftingContainer.Dock = System.Windows.Forms.DockStyle.Top;
            topRaftingContainer.Name = "topRaftingContainer";
            // 
            // messageStoreToolStripButton
            // 
            messageStoreToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            messageStoreToolStripButton.DropDownItems.AddRange(new ToolStripItem[] {
																				  this.phoneToolStripMenuItem,
																				  this.sIMToolStripMenuItem});
            messageStoreToolStripButton.Name = "messageStoreToolStripButton";
            messageStoreToolStripButton.Text = "Message &Store";
            messageStoreToolStripButton.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.storeSelected);
            // 
            // phoneToolStripMenuItem
            // 
            this.phoneToolStripMenuItem.Name = "phoneToolStripMenuItem";
            this.phoneToolStripMenuItem.Text = "&Phone";
            // 
            // sIMToolStripMenuItem
            // 
            this.sIMToolStripMenuItem.Name = "sIMToolStripMenuItem";
            this.sIMToolStripMenuItem.Text = "&SIM";
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "Message ID";
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "Message Type";
            // 
            // columnHeader3
            // 
            columnHeader3.Text = "Message Text";
            columnHeader3.Width = 160;
            // 
            // columnHeader4
            // 
            columnHeader4.Text = "From/To";
            // 
            // columnHeader5
            // 
            columnHeader5.Text = "Timestamp";
            // 
            // phoneToolStripMenuItems
            // 
            phoneToolStripMenuItems.Name = "sIMToolStripMenuItem1";
            phoneToolStripMenuItems.Tag = "SM";
            phoneToolStripMenuItems.Text = "&SIM";
            // 
            // pBToolStripMenuItems
            // 
            pBToolStripMenuItems.Name = "pBToolStripMenuItem";
            pBToolStripMenuItems.Tag = "ME";
            pBToolStripMenuItems.Text = "&Phone";
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // missedCallsToolStripMenuItem
            // 
            missedCallsToolStripMenuItem.Name = "missedCallsToolStripMenuItem";
            missedCallsToolStripMenuItem.Tag = "MC";
            missedCallsToolStripMenuItem.Text = "&Missed Calls";
            // 
            // dialledCallsToolStripMenuItem
            // 
            dialledCallsToolStripMenuItem.Name = "dialledCallsToolStripMenuItem";
            dialledCallsToolStripMenuItem.Tag = "DC";
            dialledCallsToolStripMenuItem.Text = "&Dialled Calls";
            // 
            // receivedCallsToolStripMenuItem
            // 
            receivedCallsToolStripMenuItem.Name = "receivedCallsMenuItem";
            receivedCallsToolStripMenuItem.Tag = "RC";
            receivedCallsToolStripMenuItem.Text = "&Received Calls";
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // fixedDiallingToolStripMenuItem
            // 
            fixedDiallingToolStripMenuItem.Name = "fixedDiallingMenuItem";
            fixedDiallingToolStripMenuItem.Tag = "FD";
            fixedDiallingToolStripMenuItem.Text = "&Fixed Dialling";
            // 
            // columnHeader11
            // 
            columnHeader11.Text = "ID";
            // 
            // columnHeader12
            // 
            columnHeader12.Text = "Name";
            // 
            // columnHeader13
            // 
            columnHeader13.Text = "Phone Number";
            // 
            // tabComposer
            // 
            tabComposer.BackColor = System.Drawing.SystemColors.Window;
            tabComposer.Controls.Add(this.cmbMessageStore);
            tabComposer.Controls.Add(label5);
            tabComposer.Controls.Add(this.chkDelivery);
            tabComposer.Controls.Add(this.btnSend);
            tabComposer.Controls.Add(this.btnSave);
            tabComposer.Controls.Add(this.cmbClass);
            tabComposer.Controls.Add(label4);
            tabComposer.Controls.Add(this.cmbEncoding);
            tabComposer.Controls.Add(label3);
            tabComposer.Controls.Add(this.txtMessage);
            tabComposer.Controls.Add(this.txtTO);
            tabComposer.Controls.Add(this.label2);
            tabComposer.Controls.Add(label1);
            tabComposer.Location = new System.Drawing.Point(4, 22);
            tabComposer.Name = "tabComposer";
            tabComposer.Padding = new System.Windows.Forms.Padding(3);
            tabComposer.Size = new System.Drawing.Size(462, 377);
            tabComposer.TabIndex = 3;
            tabComposer.Text = "Composer";
            this.tabbedPane.Selected += new TabControlEventHandler(this.composerShown);
            // 
            // cmbMessageStore
            // 
            this.cmbMessageStore.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMessageStore.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbMessageStore.FormattingEnabled = true;
            this.cmbMessageStore.Items.AddRange(new object[] {
																 "Phone",
																 "SIM"});
            this.cmbMessageStore.Location = new System.Drawing.Point(114, 259);
            this.cmbMessageStore.Name = "cmbMessageStore";
            this.cmbMessageStore.Size = new System.Drawing.Size(228, 21);
            this.cmbMessageStore.TabIndex = 12;
            this.toolTip.SetToolTip(this.cmbMessageStore, "Required Only for Saving");
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            label5.Location = new System.Drawing.Point(26, 259);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(74, 13);
            label5.TabIndex = 11;
            label5.Text = "Message Store";
            // 
            // chkDelivery
            // 
            this.chkDelivery.AutoSize = true;
            this.chkDelivery.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkDelivery.Location = new System.Drawing.Point(27, 295);
            this.chkDelivery.Name = "chkDelivery";
            this.chkDelivery.Size = new System.Drawing.Size(107, 18);
            this.chkDelivery.TabIndex = 10;
            this.chkDelivery.Text = "&Delivery Report";
            // 
            // btnSend
            // 
            this.btnSend.Location = new System.Drawing.Point(165, 338);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(124, 25);
            this.btnSend.TabIndex = 9;
            this.btnSend.Text = "Send";
            this.btnSend.Click += new System.EventHandler(this.sendSM);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(23, 338);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(116, 26);
            this.btnSave.TabIndex = 8;
            this.btnSave.Text = "&Save";
            this.btnSave.Click += new System.EventHandler(this.saveMessage);
            // 
            // cmbClass
            // 
            this.cmbClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbClass.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbClass.FormattingEnabled = true;
            this.cmbClass.Items.AddRange(new object[] {
														  "Class 0 -- Flash SMS",
														  "Class 1",
														  "Class 2",
														  "Class 3"});
            this.cmbClass.Location = new System.Drawing.Point(114, 221);
            this.cmbClass.Name = "cmbClass";
            this.cmbClass.Size = new System.Drawing.Size(228, 21);
            this.cmbClass.TabIndex = 7;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            label4.Location = new System.Drawing.Point(23, 221);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(74, 13);
            label4.TabIndex = 6;
            label4.Text = "Message Class";
            // 
            // cmbEncoding
            // 
            this.cmbEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbEncoding.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cmbEncoding.FormattingEnabled = true;
            this.cmbEncoding.Items.AddRange(new object[] {
															 "GSM",
															 "OCTET",
															 "UCS2"});
            this.cmbEncoding.Location = new System.Drawing.Point(114, 185);
            this.cmbEncoding.Name = "cmbEncoding";
            this.cmbEncoding.Size = new System.Drawing.Size(228, 21);
            this.cmbEncoding.TabIndex = 5;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            label3.Location = new System.Drawing.Point(23, 185);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(48, 13);
            label3.TabIndex = 4;
            label3.Text = "Encoding";
            // 
            // txtMessage
            // 
            this.txtMessage.AutoSize = false;
            this.txtMessage.Location = new System.Drawing.Point(113, 58);
            this.txtMessage.MaxLength = 160;
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.Size = new System.Drawing.Size(229, 114);
            this.txtMessage.TabIndex = 3;
            // 
            // txtTO
            // 
            this.txtTO.AutoSize = false;
            this.txtTO.Location = new System.Drawing.Point(112, 26);
            this.txtTO.MaxLength = 20;
            this.txtTO.Multiline = true;
            this.txtTO.Name = "txtTO";
            this.txtTO.Size = new System.Drawing.Size(230, 20);
            this.txtTO.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.label2.Location = new System.Drawing.Point(23, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Message";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            label1.Location = new System.Drawing.Point(23, 26);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(16, 13);
            label1.TabIndex = 0;
            label1.Text = "To";
            // 
            // columnHeader10
            // 
            columnHeader10.Text = "Message Encoding";
            // 
            // ctxMessages
            // 
            ctxMessages.AllowDrop = true;
            ctxMessages.Items.AddRange(new ToolStripItem[] {
															   mctxMsgDelete});
            ctxMessages.Location = new System.Drawing.Point(23, 61);
            ctxMessages.Name = "ctxMessages";
            ctxMessages.Size = new System.Drawing.Size(148, 26);
            // 
            // mctxMsgDelete
            // 
            mctxMsgDelete.DisplayStyle = ToolStripItemDisplayStyle.Text;
            mctxMsgDelete.Name = "mctxMsgDelete";
            mctxMsgDelete.Text = "&Delete Message";
            mctxMsgDelete.Click += new System.EventHandler(this.deleteSM);
            // 
            // ctxPBDeletePB
            // 
            ctxPBDeletePB.AllowDrop = true;
            ctxPBDeletePB.Items.AddRange(new ToolStripItem[] {
																 mctxPBDeletePB});
            ctxPBDeletePB.Location = new System.Drawing.Point(23, 61);
            ctxPBDeletePB.Name = "ctxMessages";
            ctxPBDeletePB.Size = new System.Drawing.Size(144, 26);
            // 
            // mctxPBDeletePB
            // 
            mctxPBDeletePB.DisplayStyle = ToolStripItemDisplayStyle.Text;
            mctxPBDeletePB.Name = "mctxPBDelete";
            mctxPBDeletePB.Text = "&Delete Contact";
            mctxPBDeletePB.Click += new System.EventHandler(this.deletePB);
            // 
            // toolsPB
            // 
            this.toolsPB.Enabled = false;
            this.toolsPB.Items.AddRange(new ToolStripItem[] {
															this.phoneBookToolStripButton,
															this.txtLocation,
															this.txtName,
															this.txtPhone,
															this.btnAddContact});
            this.toolsPB.Location = new System.Drawing.Point(3, 3);
            this.toolsPB.Name = "toolsPB";
            this.toolsPB.Size = new System.Drawing.Size(456, 35);
            this.toolsPB.TabIndex = 0;
            this.toolsPB.Text = "Phone Book";
            // 
            // phoneBookToolStripButton
            // 
            this.phoneBookToolStripButton.DropDownItems.AddRange(new ToolStripItem[] {
																					 phoneToolStripMenuItems,
																					 pBToolStripMenuItems,
																					 toolStripSeparator1,
																					 missedCallsToolStripMenuItem,
																					 dialledCallsToolStripMenuItem,
																					 receivedCallsToolStripMenuItem,
																					 toolStripSeparator2,
																					 fixedDiallingToolStripMenuItem});
            this.phoneBookToolStripButton.Name = "phoneBookToolStripButton";
            this.phoneBookToolStripButton.Text = "Phone &Book";
            this.phoneBookToolStripButton.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.phoneBookSelected);
            // 
            // txtLocation
            // 
            this.txtLocation.AutoToolTip = true;
            this.txtLocation.Name = "txtLocation";
            this.txtLocation.Size = new System.Drawing.Size(100, 35);
            this.txtLocation.Text = "ID";
            this.txtLocation.ToolTipText = "Location in Address Book";
            // 
            // txtName
            // 
            this.txtName.AutoToolTip = true;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(100, 35);
            this.txtName.Text = "Name";
            this.txtName.ToolTipText = "Name of Contact";
            // 
            // txtPhone
            // 
            this.txtPhone.AutoToolTip = true;
            this.txtPhone.Name = "txtPhone";
            this.txtPhone.Size = new System.Drawing.Size(100, 35);
            this.txtPhone.Text = "Phone";
            this.txtPhone.ToolTipText = "Phone Number";
            // 
            // btnAddContact
            // 
            this.btnAddContact.Name = "btnAddContact";
            this.btnAddContact.Text = "Add Contact";
            this.btnAddContact.Click += new System.EventHandler(this.addContact);
            // 
            // toolsMessages
            // 
            this.toolsMessages.Enabled = false;
            this.toolsMessages.Items.AddRange(new ToolStripItem[] {
																  messageStoreToolStripButton,
																  this.messageFolderToolStripButton,
																  this.fetchToolStripButton,
																  this.lblStatusMsg});
            this.toolsMessages.Location = new System.Drawing.Point(3, 3);
            this.toolsMessages.Name = "toolsMessages";
            this.toolsMessages.Size = new System.Drawing.Size(456, 36);
            this.toolsMessages.TabIndex = 2;
            this.toolsMessages.Text = "toolStrip1";
            // 
            // messageFolderToolStripButton
            // 
            this.messageFolderToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.messageFolderToolStripButton.DropDownItems.AddRange(new ToolStripItem[] {
																						 this.readToolStripMenuItem,
																						 this.unreadToolStripMenuItem,
																						 this.sentToolStripMenuItem,
																						 this.unsentToolStripMenuItem});
            this.messageFolderToolStripButton.Name = "messageFolderToolStripButton";
            this.messageFolderToolStripButton.Text = "&Message Folder";
            this.messageFolderToolStripButton.DropDownItemClicked += new ToolStripItemClickedEventHandler(this.folderSelected);
            // 
            // readToolStripMenuItem
            // 
            this.readToolStripMenuItem.Name = "readToolStripMenuItem";
            this.readToolStripMenuItem.Text = "&Read";
            // 
            // unreadToolStripMenuItem
            // 
            this.unreadToolStripMenuItem.Name = "unreadToolStripMenuItem";
            this.unreadToolStripMenuItem.Text = "&Unread";
            // 
            // sentToolStripMenuItem
            // 
            this.sentToolStripMenuItem.Name = "sentToolStripMenuItem";
            this.sentToolStripMenuItem.Text = "&Sent";
            // 
            // unsentToolStripMenuItem
            // 
            this.unsentToolStripMenuItem.Name = "unsentToolStripMenuItem";
            this.unsentToolStripMenuItem.Text = "U&nsent";
            // 
            // fetchToolStripButton
            // 
            this.fetchToolStripButton.Name = "fetchToolStripButton";
            this.fetchToolStripButton.Text = "&Fetch";
            this.fetchToolStripButton.Click += new System.EventHandler(this.fetchMessages);
            // 
            // lblStatusMsg
            // 
            this.lblStatusMsg.Name = "lblStatusMsg";
            this.lblStatusMsg.Text = "Status";
            // 
            // leftRaftingContainer
            // 
            this.leftRaftingContainer.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftRaftingContainer.Name = "leftRaftingContainer";
            // 
            // rightRaftingContainer
            // 
            this.rightRaftingContainer.Dock = System.Windows.Forms.DockStyle.Right;
            this.rightRaftingContainer.Name = "rightRaftingContainer";
            // 
            // bottomRaftingContainer
            // 
            this.bottomRaftingContainer.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.bottomRaftingContainer.Name = "bottomRaftingContainer";
            // 
            // tabbedPane
            // 
            this.tabbedPane.Controls.Add(this.tabPhoneInfo);
            this.tabbedPane.Controls.Add(this.tabMessages);
            this.tabbedPane.Controls.Add(this.tabPB);
            this.tabbedPane.Controls.Add(tabComposer);
            this.tabbedPane.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabbedPane.Location = new System.Drawing.Point(0, 53);
            this.tabbedPane.Name = "tabbedPane";
            this.tabbedPane.SelectedIndex = 0;
            this.tabbedPane.Size = new System.Drawing.Size(470, 403);
            this.tabbedPane.TabIndex = 4;
            // 
            // tabPhoneInfo
            // 
            this.tabPhoneInfo.Controls.Add(this.txtPhoneInfo);
            this.tabPhoneInfo.Location = new System.Drawing.Point(4, 22);
            this.tabPhoneInfo.Name = "tabPhoneInfo";
            this.tabPhoneInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tabPhoneInfo.Size = new System.Drawing.Size(462, 377);
            this.tabPhoneInfo.TabIndex = 0;
            this.tabPhoneInfo.Text = "Phone Information";
            // 
            // txtPhoneInfo
            // 
            this.txtPhoneInfo.AutoSize = false;
            this.txtPhoneInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtPhoneInfo.Enabled = false;
            this.txtPhoneInfo.Font = new System.Drawing.Font("Lucida Console", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.txtPhoneInfo.Location = new System.Drawing.Point(3, 3);
            this.txtPhoneInfo.Margin = new System.Windows.Forms.Padding(10);
            this.txtPhoneInfo.Multiline = true;
            this.txtPhoneInfo.Name = "txtPhoneInfo";
            this.txtPhoneInfo.Size = new System.Drawing.Size(456, 371);
            this.txtPhoneInfo.TabIndex = 0;
            // 
            // tabMessages
            // 
            this.tabMessages.Controls.Add(this.listMessages);
            this.tabMessages.Controls.Add(this.toolsMessages);
            this.tabMessages.Location = new System.Drawing.Point(4, 22);
            this.tabMessages.Name = "tabMessages";
            this.tabMessages.Padding = new System.Windows.Forms.Padding(3);
            this.tabMessages.Size = new System.Drawing.Size(462, 377);
            this.tabMessages.TabIndex = 1;
            this.tabMessages.Text = "Messages";
            // 
            // listMessages
            // 
            this.listMessages.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.listMessages.AllowColumnReorder = true;
            this.listMessages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   columnHeader1,
																						   columnHeader2,
																						   columnHeader10,
																						   columnHeader3,
																						   columnHeader4,
																						   columnHeader5});
            this.listMessages.ContextMenuStrip = ctxMessages;
            this.listMessages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listMessages.FullRowSelect = true;
            this.listMessages.Location = new System.Drawing.Point(3, 39);
            this.listMessages.Name = "listMessages";
            this.listMessages.Size = new System.Drawing.Size(456, 335);
            this.listMessages.TabIndex = 3;
            this.listMessages.View = System.Windows.Forms.View.Details;
            // 
            // tabPB
            // 
            this.tabPB.Controls.Add(this.listPB);
            this.tabPB.Controls.Add(this.toolsPB);
            this.tabPB.Location = new System.Drawing.Point(4, 22);
            this.tabPB.Name = "tabPB";
            this.tabPB.Padding = new System.Windows.Forms.Padding(3);
            this.tabPB.Size = new System.Drawing.Size(462, 377);
            this.tabPB.TabIndex = 2;
            this.tabPB.Text = "Phone Book";
            // 
            // listPB
            // 
            this.listPB.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                     columnHeader11,
                                                                                     columnHeader12,
                                                                                     columnHeader13});
            this.listPB.ContextMenuStrip = ctxPBDeletePB;
            this.listPB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listPB.FullRowSelect = true;
            this.listPB.Location = new System.Drawing.Point(3, 38);
            this.listPB.Name = "listPB";
            this.listPB.Size = new System.Drawing.Size(456, 336);
            this.listPB.TabIndex = 1;
            this.listPB.View = System.Windows.Forms.View.Details;
            // 
            // toolTip
            // 
            this.toolTip.IsBalloon = true;
            this.toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTip.ToolTipTitle = "Information";
            // 
            // MainForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(470, 456);
            this.Controls.Add(this.tabbedPane);
            this.Controls.Add(this.leftRaftingContainer);
            this.Controls.Add(this.rightRaftingContainer);
            this.Controls.Add(topRaftingContainer);
            this.Controls.Add(this.bottomRaftingContainer);
            this.Name = "MainForm";
            this.Text = "My eXaMS App";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            topToolStrip.ResumeLayout(false);
            topRaftingContainer.ResumeLayout(false);
            topRaftingContainer.PerformLayout();
            tabComposer.ResumeLayout(false);
            tabComposer.PerformLayout();
            ctxMessages.ResumeLayout(false);
            ctxPBDeletePB.ResumeLayout(false);
            this.toolsPB.ResumeLayout(false);
            this.toolsPB.PerformLayout();
            this.toolsMessages.ResumeLayout(false);
            this.tabbedPane.ResumeLayout(false);
            this.tabPhoneInfo.ResumeLayout(false);
            this.tabMessages.ResumeLayout(false);
            this.tabMessages.PerformLayout();
            this.tabPB.ResumeLayout(false);
            this.tabPB.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Private Methods

        #region Communication

        /// <summary>
        /// Connects to currentModem. On success it locks the modem choice, unlocks the toolbars and
        /// loads the phone details. Either failure restores the cursor and returns with the
        /// controls unchanged, so the user can press Start again or pick another modem.
        /// </summary>
        private void startCommunication(object sender, System.EventArgs e)
        {
            // A single XMS instance is reused across attempts; only its Modem is reassigned.
            if(xms==null)
                xms = new LanteRia.LibXMS2.XMS();
            this.Cursor = Cursors.WaitCursor;
            this.UseWaitCursor = true;
            xms.Modem = this.currentModem;
            try
            {
                // A ModemException is reported using its InnerException message, not the outer
                // one.
                xms.Initialize();
            }
            catch(ModemException me)
            {
                Cursor = Cursors.Default;
                UseWaitCursor = false;
                MessageBox.Show(this,me.InnerException.Message,"Connectivity Error",MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
                return;
            }
            // A null result means the library has no communicator for this modem, which is handled
            // like a failed connect.
            this.comm = xms.GetCommunicator();
            if(this.comm==null)
            {
                Cursor = Cursors.Default;
                UseWaitCursor = false;
                MessageBox.Show("No communicator found for "+this.currentModem.Name);
                return;
            }
            // The modem choice is locked and the device toolbars are unlocked only after comm is
            // known to be non-null.
            this.btnStart.Enabled = false;
            this.cmbModems.Enabled = false;
            this.toolsMessages.Enabled = true;
            this.toolsPB.Enabled = true;
            Cursor = Cursors.Default;
            UseWaitCursor = false;
            // Queries the device straight away, so a slow phone delays the end of Start.
            this.fillPhoneInfo();
            // Shows the store and folder that Fetch will use, which start as SIM and Read.
            this.lblStatusMsg.Text = "Message Store: "+this.currentMS+", Message Folder: "+this.currentMF;
        }

        /// <summary>
        /// Builds one text block from comm's properties and queries. Lines end in \r\n because a
        /// multiline TextBox needs that pair to break lines. The ranges in the labels are printed
        /// as given; the values are not checked against them.
        /// </summary>
        private void fillPhoneInfo()
        {
            string info = "Phone Information\r\n-----------------\r\n";
            info+="Manufacturer: "+this.comm.Manufacturer+"\r\n";
            info+="Model: "+this.comm.Model+"\r\n";
            info+="Revision:\r\n"+this.comm.Revision+"\r\n";
            info+="Serial Number: "+this.comm.SerialNo+"\r\n\r\n";
            info+="Battery Charge(1-100): "+this.comm.GetBatteryCharge()+"\r\n";
            info+="Signal Strength(1-32): "+this.comm.GetSignalStrength()+"\r\n";
            info+="Message Center: "+comm.GetMessageCenter()+"\r\n";
            this.txtPhoneInfo.Text = info;
        }

        #endregion Communication

        #region Dispose

        /// <summary>
        /// components is disposed only when disposing is true, while xms is disposed whenever it
        /// was created.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (this.components != null) 
                    this.components.Dispose();
            }
            if(this.xms!=null)
                this.xms.Dispose();
            base.Dispose( disposing );
        }

        #endregion Dispose

        #region Event Handlers

        /// <summary>
        /// Matches on the item text including the &amp; mnemonic, so "&amp;Read" selects Read. A
        /// text not listed leaves currentMF unchanged. Only the field and the status label change;
        /// nothing is fetched.
        /// </summary>
        private void folderSelected(object sender, ToolStripItemClickedEventArgs e)
        {
            if(e.ClickedItem.Text.Equals("&Read"))
                this.currentMF = MessageFolder.Read;
            else if(e.ClickedItem.Text.Equals("&Unread"))
                this.currentMF = MessageFolder.Unread;
            else if(e.ClickedItem.Text.Equals("&Sent"))
                this.currentMF = MessageFolder.Sent;
            else if(e.ClickedItem.Text.Equals("U&nsent"))
                this.currentMF = MessageFolder.Unsent;
            this.lblStatusMsg.Text = "Message Store: "+this.currentMS+", Message Folder: "+this.currentMF;
        }

        /// <summary>
        /// Compares the mnemonic text the same way: "&amp;Phone" selects Phone and "&amp;SIM"
        /// selects SIM.
        /// </summary>
        private void storeSelected(object sender, ToolStripItemClickedEventArgs e)
        {
            if(e.ClickedItem.Text =="&Phone")
                this.currentMS = MessageStore.Phone;
            else if(e.ClickedItem.Text=="&SIM")
                this.currentMS = MessageStore.SIM;
            this.lblStatusMsg.Text = "Message Store: "+this.currentMS+", Message Folder: "+this.currentMF;
        }

        /// <summary>
        /// Selects currentMS on the device, asks for the messages of currentMF, and rebuilds the
        /// list between BeginUpdate and EndUpdate so it repaints once.
        /// </summary>
        private void fetchMessages(object sender, System.EventArgs e)
        {
            ICollection messages = null;
            this.Cursor = Cursors.WaitCursor;
            this.UseWaitCursor = true;
            comm.SetMessageStore(this.currentMS);
            // Recorded here so that a later delete targets this store even after the menu or a
            // save changes the device's store.
            this.listedMS = this.currentMS;
            messages = comm.GetMessages(this.currentMF);
            this.listMessages.BeginUpdate();
            this.listMessages.Items.Clear();
            // Each element of the returned collection is cast to SMS by the foreach.
            foreach(SMS s in messages)
                this.addSMS(s);
            this.listMessages.EndUpdate();
            Cursor = Cursors.Default;
            UseWaitCursor = false;
        }
        
        /// <summary>
        /// Adds one row whose sub-items follow the column order: ID, type, encoding, text, address,
        /// timestamp. The Tag holds the boxed int ID, which deleteSM unboxes.
        /// </summary>
        private void addSMS(SMS s)
        {
            object packet = s.Packet;
            ListViewItem item = this.listMessages.Items.Add(s.ID.ToString());
            item.Tag = s.ID;
            item.SubItems.Add(this.GetSmsPacketType(packet));
            item.SubItems.Add(this.GetSmsEncoding(packet));
            item.SubItems.Add(this.GetSmsText(packet));
            item.SubItems.Add(this.GetSmsAddress(packet));
            item.SubItems.Add(this.GetSmsTimestamp(packet));
        }

        /// <summary>
        /// The packet kinds are told apart by runtime type. Status reports have no encoding, and
        /// any other object gives "Unknown".
        /// </summary>
        private string GetSmsEncoding(object pk)
        {
            if(pk is SmsDeliverPacket)
                return ((SmsDeliverPacket)pk).MessageEncoding.ToString();
            else if(pk is SmsStatusReportPacket)
                return "N/A";
            else if(pk is SmsSubmitPacket)
                return ((SmsSubmitPacket)pk).MessageEncoding.ToString();
            return "Unknown";
        }

        /// <summary>
        /// Submit packets carry no timestamp, so they show "N/A".
        /// </summary>
        private string GetSmsTimestamp(object pk)
        {
            if(pk is SmsDeliverPacket)
            {
                DateTime dt = ((SmsDeliverPacket)pk).Timestamp;
                return dt.ToString();
            }
            else if(pk is SmsStatusReportPacket)
                return ((SmsStatusReportPacket)pk).Timestamp.ToString();
            else if(pk is SmsSubmitPacket)
                return "N/A";
            return "Unknown";
        }

        /// <summary>
        /// Incoming packets and status reports show the sender, while outgoing packets show the
        /// recipient.
        /// </summary>
        private string GetSmsAddress(object pk)
        {
            if(pk is SmsDeliverPacket)
                return ((SmsDeliverPacket)pk).OriginatingAddress;
            else if(pk is SmsStatusReportPacket)
                return ((SmsStatusReportPacket)pk).OriginatingAddress;
            else if(pk is SmsSubmitPacket)
                return ((SmsSubmitPacket)pk).DestinationAddress;
            return "Unknown";
        }

        /// <summary>
        /// A status report has no body, so its delivery fields are joined into a three-line text
        /// instead.
        /// </summary>
        private string GetSmsText(object pk)
        {
            if(pk is SmsDeliverPacket)
                return ((SmsDeliverPacket)pk).MessageText;
            else if(pk is SmsStatusReportPacket)
            {
                SmsStatusReportPacket sp = (SmsStatusReportPacket)pk;
                return "Delivered: "+sp.Delivered+
                    "\r\nTimestamp: "+sp.Timestamp+
                    "\r\nDelivery Timestamp: "+sp.DeliveryTimestamp;
            }
            else if(pk is SmsSubmitPacket)
                return ((SmsSubmitPacket)pk).MessageText;
            return "Unknown";
        }

        /// <summary>
        /// Labels the row by packet kind: deliver is incoming, submit is outgoing and a status
        /// report is a delivery report.
        /// </summary>
        private string GetSmsPacketType(object pk)
        {
            if(pk is SmsDeliverPacket)
                return "Incoming Message";
            else if(pk is SmsStatusReportPacket)
                return "Delivery Report";
            else if(pk is SmsSubmitPacket)
                return "Outgoing Message";
            return "Unknown";
        }

        /// <summary>
        /// The clicked item's Tag ("SM", "ME", "MC", "DC", "RC" or "FD") is the book id sent to the
        /// device. On NoSuchPhoneBookException the cursor is restored and both the list and
        /// currentPB keep their old values.
        /// </summary>
        private void phoneBookSelected(object sender, ToolStripItemClickedEventArgs e)
        {
            string pb = (string)e.ClickedItem.Tag;
            
            this.Cursor = Cursors.WaitCursor;
            this.UseWaitCursor = true;
            try
            {
                this.comm.SetPhoneBook(pb);
            }
            catch(NoSuchPhoneBookException)
            {
                this.Cursor = Cursors.Default;
                this.UseWaitCursor = false;
                MessageBox.Show(this,"No Such Phone Book: "+e.ClickedItem.Text,"Error");
                return;
            }
            // Updated only after SetPhoneBook succeeds, so addContact never reselects a book the
            // device rejected here.
            this.currentPB = pb;
            PhoneBook books = this.comm.GetContacts();
            PhoneBookEntry[] entries = books.Entries;
            this.listPB.BeginUpdate();
            this.listPB.Items.Clear();
            foreach(PhoneBookEntry ent in entries)
                this.addPhone(ent);
            this.listPB.EndUpdate();
            
            this.Cursor = Cursors.Default;
            this.UseWaitCursor = false;
        }

        /// <summary>
        /// The Tag keeps Location as an int, which deletePB unboxes to address the contact.
        /// </summary>
        private void addPhone(PhoneBookEntry p)
        {
            ListViewItem item = this.listPB.Items.Add(p.Location.ToString());
            item.Tag = p.Location;
            item.SubItems.Add(p.Name);
            item.SubItems.Add(p.Phone);
        }

        /// <summary>
        /// Both the recipient and the text must contain something besides whitespace.
        /// </summary>
        private bool IsValidComposer()
        {
            if(this.txtTO.Text.Trim().Length==0)
                return false;
            if(this.txtMessage.Text.Trim().Length==0)
                return false;
            return true;
        }

        /// <summary>
        /// Builds a submit packet from the composer with a 20-day relative validity, selects the
        /// store chosen in the combo, and saves the packet there. That store change is why deleteSM
        /// resets the store from listedMS.
        /// </summary>
        private void saveMessage(object sender, System.EventArgs e)
        {
            if(!this.IsValidComposer())
            {
                MessageBox.Show(this,"Fill all the required details","Error");
                return;
            }
            this.Cursor = Cursors.WaitCursor;
            this.UseWaitCursor = true;
            SmsSubmitPacket spk = new SmsSubmitPacket();
            // The same type-of-address value is used by sendSM and addContact.
            spk.DestinationAddress_ToA = 0x81;
            spk.DestinationAddress = this.txtTO.Text;
            spk.MessageClass = (MessageClass)(byte)this.cmbClass.SelectedIndex;
            spk.MessageEncoding = (EncodingType)this.cmbEncoding.SelectedIndex;
            spk.MessageText = this.txtMessage.Text;
            spk.WantsDeliveryReport = this.chkDelivery.Checked;
            spk.Validity = ValidityType.Relative;
            spk.Expires = new TimeSpan(20,0,0,0);
            // SelectedItem must be set; composerShown selects an item each time the tab is shown.
            this.comm.SetMessageStore(this.GetMsgStore(this.cmbMessageStore.SelectedItem.ToString()));
            this.comm.Save(spk);
            Cursor = Cursors.Default;
            UseWaitCursor = false;
        }

        /// <summary>
        /// "Phone" maps to Phone and every other text, including "SIM", maps to SIM. Whitespace is
        /// trimmed first.
        /// </summary>
        private MessageStore GetMsgStore(string text)
        {
            if(text.Trim().Equals("Phone"))
                return MessageStore.Phone;
            if(text.Trim().Equals("SIM"))
                return MessageStore.SIM;
            return MessageStore.SIM;
        }

        /// <summary>
        /// Selected fires for every tab, so the tab name filters out all but the composer.
        /// </summary>
        private void composerShown(object sender, TabControlEventArgs e)
        {
            if(e.TabPage.Name!="tabComposer")
                return;
            // These run every time the Composer tab is chosen, so any choices made earlier are
            // reset to GSM, Phone and Class 1.
            this.cmbEncoding.SelectedIndex = 0;
            this.cmbMessageStore.SelectedIndex = 0;
            this.cmbClass.SelectedIndex = 1;
        }

        /// <summary>
        /// Checks the input in order: the ID must parse as an int, then at least one of name and
        /// phone must be given, then the book must be writable. Only then does it reselect the book
        /// and write. With the default "ID" text, int.Parse fails and the numeric message is shown.
        /// The list is not refreshed after writing.
        /// </summary>
        private void addContact(object sender, System.EventArgs e)
        {
            int loc = 0;
            string name = this.txtName.Text;
            string phone = this.txtPhone.Text;
            try
            {
                loc = int.Parse(this.txtLocation.Text);
            }
            catch(Exception)
            {
                MessageBox.Show("ID is a numeric field","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
                return;
            }
            if(name.Length==0 && phone.Length ==0)
            {
                MessageBox.Show("Please enter at least one either phone or name","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
                return;
            }
            
            // Books other than phone and SIM, such as the call lists or fixed dialling, are
            // refused here before the device is contacted.
            if(!this.currentPB.Equals("ME") && !this.currentPB.Equals("SM"))
            {
                MessageBox.Show("This is readonly phonebook","Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
                return;
            }

            try
            {
                // Selects the remembered book on the device so the entry goes to the book last
                // listed.
                this.comm.SetPhoneBook(this.currentPB);
            }
            catch(NoSuchPhoneBookException)
            {
                MessageBox.Show(this,"No Such Phone Book: "+this.currentPB,"Error");
                return;
            }
            
            this.comm.WriteContact(new PhoneBookEntry(loc,name,phone,0x81,this.currentPB));
        }

        /// <summary>
        /// Uses the same composer checks and packet fields as saveMessage, but sends the packet
        /// directly without selecting any store.
        /// </summary>
        private void sendSM(object sender, System.EventArgs e)
        {
            if(!this.IsValidComposer())
            {
                MessageBox.Show(this,"Fill all the required details","Error");
                return;
            }
            this.Cursor = Cursors.WaitCursor;
            this.UseWaitCursor = true;
            SmsSubmitPacket spk = new SmsSubmitPacket();
            spk.DestinationAddress_ToA = 0x81;
            spk.DestinationAddress = this.txtTO.Text;
            spk.MessageClass = (MessageClass)this.cmbClass.SelectedIndex;
            spk.MessageEncoding = (EncodingType)this.cmbEncoding.SelectedIndex;
            spk.MessageText = this.txtMessage.Text;
            spk.WantsDeliveryReport = this.chkDelivery.Checked;
            spk.Validity = ValidityType.Relative;
            spk.Expires = new TimeSpan(20,0,0,0);
            this.comm.Send(spk);
            Cursor = Cursors.Default;
            UseWaitCursor = false;
        }

        /// <summary>
        /// Asks for confirmation with the count of selected rows and No as the default button.
        /// Nothing is deleted unless Yes is chosen.
        /// </summary>
        private void deleteSM(object sender, System.EventArgs e)
        {
            if(this.listMessages.SelectedIndices.Count==0)
                return;
            if(System.Windows.Forms.MessageBox.Show(this,"Are you sure you want to delete "+this.listMessages.SelectedIndices.Count+" message(s) ?","Question",MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,MessageBoxDefaultButton.Button2)==DialogResult.Yes)
            {
                this.Cursor = Cursors.WaitCursor;
                this.UseWaitCursor = true;
                this.listMessages.BeginUpdate();
                // Save may have selected another store since the list was fetched.
                this.comm.SetMessageStore(this.listedMS);
                foreach(ListViewItem item in this.listMessages.SelectedItems)
                {
                    // The ID comes from the Tag set in addSMS, and the message is deleted from the
                    // store that the list was fetched from.
                    int msgid = (int)item.Tag;
                    this.comm.DeleteMessage(msgid);
                    this.listMessages.Items.Remove(item);
                }
                this.listMessages.EndUpdate();
                Cursor = Cursors.Default;
                UseWaitCursor = false;
            }
        }
        
        /// <summary>
        /// Asks for the same kind of confirmation, then deletes each selected contact at the
        /// Location kept in its Tag from the book comm currently has selected, and removes its row.
        /// </summary>
        private void deletePB(object sender, System.EventArgs e)
        {
            if(this.listPB.SelectedIndices.Count==0)
                return;
            if(System.Windows.Forms.MessageBox.Show(this,"Are you sure you want to delete "+this.listPB.SelectedIndices.Count+" contact(s) ?","Question",MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,MessageBoxDefaultButton.Button2)==DialogResult.Yes)
            {
                this.Cursor = Cursors.WaitCursor;
                this.UseWaitCursor = true;
                this.listPB.BeginUpdate();
                foreach(ListViewItem item in this.listPB.SelectedItems)
                {
                    int msgid = (int)item.Tag;
                    this.comm.DeleteContact(msgid);
                    this.listPB.Items.Remove(item);
                }
                this.listPB.EndUpdate();
                Cursor = Cursors.Default;
                UseWaitCursor = false;
            }
        }

        #endregion Event Handlers
    }
	 
        
}

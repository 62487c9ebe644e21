namespace HsTftpNET_DemoCS
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.listViewEv = new System.Windows.Forms.ListView();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.listView1 = new System.Windows.Forms.ListView();
            this.LABEL1 = new System.Windows.Forms.Label();
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonDir = new System.Windows.Forms.Button();
            this.textBoxDir = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonRecv = new System.Windows.Forms.Button();
            this.buttonSend = new System.Windows.Forms.Button();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxPort = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxIP = new System.Windows.Forms.TextBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxServerPort = new System.Windows.Forms.TextBox();
            this.buttonServerPort = new System.Windows.Forms.Button();
            this.buttonOrder = new System.Windows.Forms.Button();
            this.buttonProdweb = new System.Windows.Forms.Button();
            this.buttonManual = new System.Windows.Forms.Button();
            this.listViewLocIp = new System.Windows.Forms.ListView();
            this.buttonStartServer = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewEv
            // 
            this.listViewEv.AutoArrange = false;
            this.listViewEv.FullRowSelect = true;
            this.listViewEv.GridLines = true;
            this.listViewEv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewEv.Location = new System.Drawing.Point(2, 2);
            this.listViewEv.Name = "listViewEv";
            this.listViewEv.Size = new System.Drawing.Size(280, 184);
            this.listViewEv.TabIndex = 0;
            this.listViewEv.UseCompatibleStateImageBehavior = false;
            this.listViewEv.View = System.Windows.Forms.View.Details;
            // 
            // timer1
            // 
            this.timer1.Interval = 10;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // listView1
            // 
            this.listView1.AutoArrange = false;
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new System.Drawing.Point(2, 209);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(604, 95);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // LABEL1
            // 
            this.LABEL1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.LABEL1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.LABEL1.Location = new System.Drawing.Point(2, 189);
            this.LABEL1.Name = "LABEL1";
            this.LABEL1.Size = new System.Drawing.Size(280, 14);
            this.LABEL1.TabIndex = 2;
            this.LABEL1.Text = "Active Session List";
            this.LABEL1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // timer2
            // 
            this.timer2.Enabled = true;
            this.timer2.Interval = 1000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonDir);
            this.groupBox1.Controls.Add(this.textBoxDir);
            this.groupBox1.Location = new System.Drawing.Point(237, 312);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(345, 41);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Working Directory";
            // 
            // buttonDir
            // 
            this.buttonDir.Location = new System.Drawing.Point(261, 13);
            this.buttonDir.Name = "buttonDir";
            this.buttonDir.Size = new System.Drawing.Size(77, 22);
            this.buttonDir.TabIndex = 1;
            this.buttonDir.Text = "Change";
            this.buttonDir.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonDir.UseVisualStyleBackColor = true;
            this.buttonDir.Click += new System.EventHandler(this.buttonDir_Click);
            // 
            // textBoxDir
            // 
            this.textBoxDir.Location = new System.Drawing.Point(10, 15);
            this.textBoxDir.Name = "textBoxDir";
            this.textBoxDir.Size = new System.Drawing.Size(245, 20);
            this.textBoxDir.TabIndex = 0;
            this.textBoxDir.Text = ".\\";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.buttonRecv);
            this.groupBox2.Controls.Add(this.buttonSend);
            this.groupBox2.Controls.Add(this.buttonBrowse);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.textBox1);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.textBoxPort);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.textBoxIP);
            this.groupBox2.Location = new System.Drawing.Point(288, 91);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(316, 112);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Client Part";
            // 
            // buttonRecv
            // 
            this.buttonRecv.Location = new System.Drawing.Point(82, 83);
            this.buttonRecv.Name = "buttonRecv";
            this.buttonRecv.Size = new System.Drawing.Size(69, 23);
            this.buttonRecv.TabIndex = 8;
            this.buttonRecv.Text = "Receive";
            this.buttonRecv.UseVisualStyleBackColor = true;
            this.buttonRecv.Click += new System.EventHandler(this.buttonRecv_Click);
            // 
            // buttonSend
            // 
            this.buttonSend.Location = new System.Drawing.Point(7, 83);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new System.Drawing.Size(69, 23);
            this.buttonSend.TabIndex = 7;
            this.buttonSend.Text = "Send";
            this.buttonSend.UseVisualStyleBackColor = true;
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(253, 55);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(56, 23);
            this.buttonBrowse.TabIndex = 6;
            this.buttonBrowse.Text = "Browse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(46, 41);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(157, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "Filename to upload or download";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(7, 57);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(237, 20);
            this.textBox1.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(218, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(26, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Port";
            // 
            // textBoxPort
            // 
            this.textBoxPort.Location = new System.Drawing.Point(250, 13);
            this.textBoxPort.Name = "textBoxPort";
            this.textBoxPort.Size = new System.Drawing.Size(60, 20);
            this.textBoxPort.TabIndex = 2;
            this.textBoxPort.Text = "69";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(22, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Remote IP";
            // 
            // textBoxIP
            // 
            this.textBoxIP.Location = new System.Drawing.Point(85, 13);
            this.textBoxIP.Name = "textBoxIP";
            this.textBoxIP.Size = new System.Drawing.Size(127, 20);
            this.textBoxIP.TabIndex = 0;
            this.textBoxIP.Text = "192.168.1.1";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 325);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 13);
            this.label5.TabIndex = 6;
            this.label5.Text = "Server Port";
            // 
            // textBoxServerPort
            // 
            this.textBoxServerPort.Location = new System.Drawing.Point(78, 322);
            this.textBoxServerPort.Name = "textBoxServerPort";
            this.textBoxServerPort.Size = new System.Drawing.Size(60, 20);
            this.textBoxServerPort.TabIndex = 5;
            this.textBoxServerPort.Text = "69";
            // 
            // buttonServerPort
            // 
            this.buttonServerPort.Location = new System.Drawing.Point(144, 321);
            this.buttonServerPort.Name = "buttonServerPort";
            this.buttonServerPort.Size = new System.Drawing.Size(77, 22);
            this.buttonServerPort.TabIndex = 7;
            this.buttonServerPort.Text = "Change";
            this.buttonServerPort.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonServerPort.UseVisualStyleBackColor = true;
            this.buttonServerPort.Click += new System.EventHandler(this.buttonServerPort_Click);
            // 
            // buttonOrder
            // 
            this.buttonOrder.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonOrder.BackgroundImage")));
            this.buttonOrder.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.buttonOrder.Location = new System.Drawing.Point(2, 360);
            this.buttonOrder.Name = "buttonOrder";
            this.buttonOrder.Size = new System.Drawing.Size(136, 26);
            this.buttonOrder.TabIndex = 8;
            this.buttonOrder.UseVisualStyleBackColor = true;
            this.buttonOrder.Click += new System.EventHandler(this.buttonOrder_Click);
            // 
            // buttonProdweb
            // 
            this.buttonProdweb.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonProdweb.BackgroundImage")));
            this.buttonProdweb.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.buttonProdweb.Location = new System.Drawing.Point(144, 360);
            this.buttonProdweb.Name = "buttonProdweb";
            this.buttonProdweb.Size = new System.Drawing.Size(148, 26);
            this.buttonProdweb.TabIndex = 9;
            this.buttonProdweb.UseVisualStyleBackColor = true;
            this.buttonProdweb.Click += new System.EventHandler(this.buttonProdweb_Click);
            // 
            // buttonManual
            // 
            this.buttonManual.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonManual.BackgroundImage")));
            this.buttonManual.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.buttonManual.Location = new System.Drawing.Point(298, 360);
            this.buttonManual.Name = "buttonManual";
            this.buttonManual.Size = new System.Drawing.Size(149, 26);
            this.buttonManual.TabIndex = 10;
            this.buttonManual.UseVisualStyleBackColor = true;
            this.buttonManual.Click += new System.EventHandler(this.buttonManual_Click);
            // 
            // listViewLocIp
            // 
            this.listViewLocIp.AutoArrange = false;
            this.listViewLocIp.FullRowSelect = true;
            this.listViewLocIp.GridLines = true;
            this.listViewLocIp.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewLocIp.Location = new System.Drawing.Point(288, 2);
            this.listViewLocIp.MultiSelect = false;
            this.listViewLocIp.Name = "listViewLocIp";
            this.listViewLocIp.Size = new System.Drawing.Size(195, 83);
            this.listViewLocIp.TabIndex = 11;
            this.listViewLocIp.UseCompatibleStateImageBehavior = false;
            this.listViewLocIp.View = System.Windows.Forms.View.Details;
            // 
            // buttonStartServer
            // 
            this.buttonStartServer.Location = new System.Drawing.Point(493, 34);
            this.buttonStartServer.Name = "buttonStartServer";
            this.buttonStartServer.Size = new System.Drawing.Size(105, 23);
            this.buttonStartServer.TabIndex = 13;
            this.buttonStartServer.Text = "(Re)Start Server";
            this.buttonStartServer.UseVisualStyleBackColor = true;
            this.buttonStartServer.Click += new System.EventHandler(this.buttonStartServer_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(608, 389);
            this.Controls.Add(this.buttonStartServer);
            this.Controls.Add(this.listViewLocIp);
            this.Controls.Add(this.buttonManual);
            this.Controls.Add(this.buttonProdweb);
            this.Controls.Add(this.buttonOrder);
            this.Controls.Add(this.buttonServerPort);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBoxServerPort);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.LABEL1);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.listViewEv);
            this.Name = "Form1";
            this.Text = "HS TFTP .NET (Visual C# Demo) v1.1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_Closing);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListView listViewEv;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.Label LABEL1;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textBoxDir;
        private System.Windows.Forms.Button buttonDir;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxPort;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxIP;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button buttonRecv;
        private System.Windows.Forms.Button buttonSend;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxServerPort;
        private System.Windows.Forms.Button buttonServerPort;
        private System.Windows.Forms.Button buttonOrder;
        private System.Windows.Forms.Button buttonProdweb;
        private System.Windows.Forms.Button buttonManual;
        private System.Windows.Forms.ListView listViewLocIp;
        private System.Windows.Forms.Button buttonStartServer;
    }
}

namespace AMP.TaskPanel.Config.Elements
{
    partial class AddressConfig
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.suffixConfig = new AMP.Controls.AddRemoveElementConfig();
            this.prefixConfig = new AMP.Controls.AddRemoveElementConfig();
            this.lastConfig = new AMP.Controls.AddRemoveElementConfig();
            this.middleConfig = new AMP.Controls.AddRemoveElementConfig();
            this.firstConfig = new AMP.Controls.AddRemoveElementConfig();
            this.postNameConditionalBox = new System.Windows.Forms.CheckBox();
            this.preNameConditionalBox = new System.Windows.Forms.CheckBox();
            this.zipConfig = new AMP.Controls.AddRemoveElementConfig();
            this.stateConfig = new AMP.Controls.AddRemoveElementConfig();
            this.cityConfig = new AMP.Controls.AddRemoveElementConfig();
            this.line2Config = new AMP.Controls.AddRemoveElementConfig();
            this.line1Config = new AMP.Controls.AddRemoveElementConfig();
            this.postAddressConditionalBox = new System.Windows.Forms.CheckBox();
            this.uiTab1 = new Janus.Windows.UI.Tab.UITab();
            this.uiTabPage1 = new Janus.Windows.UI.Tab.UITabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.uiTabPage2 = new Janus.Windows.UI.Tab.UITabPage();
            ((System.ComponentModel.ISupportInitialize)(this.uiTab1)).BeginInit();
            this.uiTab1.SuspendLayout();
            this.uiTabPage1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.uiTabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // suffixConfig
            // 
            this.suffixConfig.BackColor = System.Drawing.Color.Transparent;
            this.suffixConfig.Dock = System.Windows.Forms.DockStyle.Top;
            this.suffixConfig.Location = new System.Drawing.Point(0, 47);
            this.suffixConfig.Name = "suffixConfig";
            this.suffixConfig.Padding = new System.Windows.Forms.Padding(3);
            this.suffixConfig.Size = new System.Drawing.Size(531, 75);
            this.suffixConfig.TabIndex = 3;
            this.suffixConfig.Title = "   Suffix";
            this.suffixConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // prefixConfig
            // 
            this.prefixConfig.BackColor = System.Drawing.Color.Transparent;
            this.prefixConfig.Dock = System.Windows.Forms.DockStyle.Top;
            this.prefixConfig.Location = new System.Drawing.Point(0, 122);
            this.prefixConfig.Name = "prefixConfig";
            this.prefixConfig.Padding = new System.Windows.Forms.Padding(3);
            this.prefixConfig.Size = new System.Drawing.Size(531, 75);
            this.prefixConfig.TabIndex = 4;
            this.prefixConfig.Title = "   Prefix";
            this.prefixConfig.Load += new System.EventHandler(this.prefixConfig_Load);
            this.prefixConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // lastConfig
            // 
            this.lastConfig.BackColor = System.Drawing.Color.Transparent;
            this.lastConfig.Dock = System.Windows.Forms.DockStyle.Top;
            this.lastConfig.Location = new System.Drawing.Point(0, 347);
            this.lastConfig.Name = "lastConfig";
            this.lastConfig.Padding = new System.Windows.Forms.Padding(3);
            this.lastConfig.Size = new System.Drawing.Size(531, 75);
            this.lastConfig.TabIndex = 1;
            this.lastConfig.Title = "   Last";
            this.lastConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // middleConfig
            // 
            this.middleConfig.BackColor = System.Drawing.Color.Transparent;
            this.middleConfig.Dock = System.Windows.Forms.DockStyle.Top;
            this.middleConfig.Location = new System.Drawing.Point(0, 272);
            this.middleConfig.Name = "middleConfig";
            this.middleConfig.Padding = new System.Windows.Forms.Padding(3);
            this.middleConfig.Size = new System.Drawing.Size(531, 75);
            this.middleConfig.TabIndex = 2;
            this.middleConfig.Title = "   Middle";
            this.middleConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // firstConfig
            // 
            this.firstConfig.BackColor = System.Drawing.Color.Transparent;
            this.firstConfig.Dock = System.Windows.Forms.DockStyle.Top;
            this.firstConfig.Location = new System.Drawing.Point(0, 197);
            this.firstConfig.Name = "firstConfig";
            this.firstConfig.Padding = new System.Windows.Forms.Padding(3);
            this.firstConfig.Size = new System.Drawing.Size(531, 75);
            this.firstConfig.TabIndex = 0;
            this.firstConfig.Title = "   First";
            this.firstConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // postNameConditionalBox
            // 
            this.postNameConditionalBox.AutoSize = true;
            this.postNameConditionalBox.BackColor = System.Drawing.Color.Transparent;
            this.postNameConditionalBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.postNameConditionalBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.postNameConditionalBox.Location = new System.Drawing.Point(0, 23);
            this.postNameConditionalBox.Name = "postNameConditionalBox";
            this.postNameConditionalBox.Padding = new System.Windows.Forms.Padding(3);
            this.postNameConditionalBox.Size = new System.Drawing.Size(531, 23);
            this.postNameConditionalBox.TabIndex = 1;
            this.postNameConditionalBox.Text = "Post-name text conditional";
            this.postNameConditionalBox.UseVisualStyleBackColor = true;
            this.postNameConditionalBox.CheckedChanged += new System.EventHandler(this.postNameConditionalBox_CheckedChanged);
            // 
            // preNameConditionalBox
            // 
            this.preNameConditionalBox.AutoSize = true;
            this.preNameConditionalBox.BackColor = System.Drawing.Color.Transparent;
            this.preNameConditionalBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.preNameConditionalBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.preNameConditionalBox.Location = new System.Drawing.Point(0, 0);
            this.preNameConditionalBox.Name = "preNameConditionalBox";
            this.preNameConditionalBox.Padding = new System.Windows.Forms.Padding(3);
            this.preNameConditionalBox.Size = new System.Drawing.Size(531, 23);
            this.preNameConditionalBox.TabIndex = 0;
            this.preNameConditionalBox.Text = "Pre-name text conditional";
            this.preNameConditionalBox.UseVisualStyleBackColor = true;
            this.preNameConditionalBox.CheckedChanged += new System.EventHandler(this.preNameConditionalBox_CheckedChanged);
            // 
            // zipConfig
            // 
            this.zipConfig.BackColor = System.Drawing.Color.Transparent;
            this.zipConfig.Dock = System.Windows.Forms.DockStyle.Top;
            this.zipConfig.Location = new System.Drawing.Point(0, 323);
            this.zipConfig.Name = "zipConfig";
            this.zipConfig.Padding = new System.Windows.Forms.Padding(3);
            this.zipConfig.Size = new System.Drawing.Size(531, 75);
            this.zipConfig.TabIndex = 5;
            this.zipConfig.Title = "   Zip";
            this.zipConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // stateConfig
            // 
            this.stateConfig.BackColor = System.Drawing.Color.Transparent;
            this.stateConfig.Dock = System.Windows.Forms.DockStyle.Top;
            this.stateConfig.Location = new System.Drawing.Point(0, 248);
            this.stateConfig.Name = "stateConfig";
            this.stateConfig.Padding = new System.Windows.Forms.Padding(3);
            this.stateConfig.Size = new System.Drawing.Size(531, 75);
            this.stateConfig.TabIndex = 4;
            this.stateConfig.Title = "   State";
            this.stateConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // cityConfig
            // 
            this.cityConfig.BackColor = System.Drawing.Color.Transparent;
            this.cityConfig.Dock = System.Windows.Forms.DockStyle.Top;
            this.cityConfig.Location = new System.Drawing.Point(0, 173);
            this.cityConfig.Name = "cityConfig";
            this.cityConfig.Padding = new System.Windows.Forms.Padding(3);
            this.cityConfig.Size = new System.Drawing.Size(531, 75);
            this.cityConfig.TabIndex = 3;
            this.cityConfig.Title = "   City";
            this.cityConfig.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // line2Config
            // 
            this.line2Config.BackColor = System.Drawing.Color.Transparent;
            this.line2Config.Dock = System.Windows.Forms.DockStyle.Top;
            this.line2Config.Location = new System.Drawing.Point(0, 98);
            this.line2Config.Name = "line2Config";
            this.line2Config.Padding = new System.Windows.Forms.Padding(3);
            this.line2Config.Size = new System.Drawing.Size(531, 75);
            this.line2Config.TabIndex = 2;
            this.line2Config.Title = "   Line2";
            this.line2Config.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // line1Config
            // 
            this.line1Config.BackColor = System.Drawing.Color.Transparent;
            this.line1Config.Dock = System.Windows.Forms.DockStyle.Top;
            this.line1Config.Location = new System.Drawing.Point(0, 23);
            this.line1Config.Name = "line1Config";
            this.line1Config.Padding = new System.Windows.Forms.Padding(3);
            this.line1Config.Size = new System.Drawing.Size(531, 75);
            this.line1Config.TabIndex = 1;
            this.line1Config.Title = "   Line1";
            this.line1Config.SizeChanged += new System.EventHandler(this.group_SizeChanged);
            // 
            // postAddressConditionalBox
            // 
            this.postAddressConditionalBox.BackColor = System.Drawing.Color.Transparent;
            this.postAddressConditionalBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.postAddressConditionalBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.25F);
            this.postAddressConditionalBox.Location = new System.Drawing.Point(0, 0);
            this.postAddressConditionalBox.Name = "postAddressConditionalBox";
            this.postAddressConditionalBox.Padding = new System.Windows.Forms.Padding(3);
            this.postAddressConditionalBox.Size = new System.Drawing.Size(531, 23);
            this.postAddressConditionalBox.TabIndex = 6;
            this.postAddressConditionalBox.Text = "Post-address conditional";
            this.postAddressConditionalBox.UseVisualStyleBackColor = true;
            this.postAddressConditionalBox.CheckedChanged += new System.EventHandler(this.postAddressConditionalBox_CheckedChanged);
            // 
            // uiTab1
            // 
            this.uiTab1.BackColor = System.Drawing.Color.Transparent;
            this.uiTab1.Controls.Add(this.uiTabPage1);
            this.uiTab1.Controls.Add(this.uiTabPage2);
            this.uiTab1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiTab1.Location = new System.Drawing.Point(0, 0);
            this.uiTab1.Name = "uiTab1";
            this.uiTab1.Size = new System.Drawing.Size(535, 625);
            this.uiTab1.TabIndex = 0;
            this.uiTab1.TabPages.AddRange(new Janus.Windows.UI.Tab.UITabPage[] {
            this.uiTabPage1,
            this.uiTabPage2});
            this.uiTab1.SelectedTabChanged += new Janus.Windows.UI.Tab.TabEventHandler(this.uiTab1_SelectedTabChanged);
            this.uiTab1.SizeChanged += new System.EventHandler(this.uiTab1_SizeChanged);
            // 
            // uiTabPage1
            // 
            this.uiTabPage1.AutoScroll = true;
            this.uiTabPage1.Controls.Add(this.lastConfig);
            this.uiTabPage1.Controls.Add(this.middleConfig);
            this.uiTabPage1.Controls.Add(this.firstConfig);
            this.uiTabPage1.Controls.Add(this.prefixConfig);
            this.uiTabPage1.Controls.Add(this.suffixConfig);
            this.uiTabPage1.Controls.Add(this.panel1);
            this.uiTabPage1.Location = new System.Drawing.Point(1, 21);
            this.uiTabPage1.Name = "uiTabPage1";
            this.uiTabPage1.Size = new System.Drawing.Size(531, 601);
            this.uiTabPage1.TabIndex = 0;
            this.uiTabPage1.Text = "Name";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.postNameConditionalBox);
            this.panel1.Controls.Add(this.preNameConditionalBox);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(531, 47);
            this.panel1.TabIndex = 0;
            // 
            // uiTabPage2
            // 
            this.uiTabPage2.Controls.Add(this.zipConfig);
            this.uiTabPage2.Controls.Add(this.stateConfig);
            this.uiTabPage2.Controls.Add(this.cityConfig);
            this.uiTabPage2.Controls.Add(this.line2Config);
            this.uiTabPage2.Controls.Add(this.line1Config);
            this.uiTabPage2.Controls.Add(this.postAddressConditionalBox);
            this.uiTabPage2.Location = new System.Drawing.Point(1, 21);
            this.uiTabPage2.Name = "uiTabPage2";
            this.uiTabPage2.Size = new System.Drawing.Size(531, 601);
            this.uiTabPage2.TabIndex = 1;
            this.uiTabPage2.Text = "Address";
            // 
            // AddressConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.uiTab1);
            this.DoubleBuffered = true;
            this.Name = "AddressConfig";
            this.Size = new System.Drawing.Size(535, 625);
            ((System.ComponentModel.ISupportInitialize)(this.uiTab1)).EndInit();
            this.uiTab1.ResumeLayout(false);
            this.uiTabPage1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.uiTabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Controls.AddRemoveElementConfig lastConfig;
        private Controls.AddRemoveElementConfig middleConfig;
        private Controls.AddRemoveElementConfig firstConfig;
        private Controls.AddRemoveElementConfig suffixConfig;
        private Controls.AddRemoveElementConfig stateConfig;
        private Controls.AddRemoveElementConfig cityConfig;
        private Controls.AddRemoveElementConfig line2Config;
        private Controls.AddRemoveElementConfig line1Config;
        private Controls.AddRemoveElementConfig zipConfig;
        private System.Windows.Forms.CheckBox postNameConditionalBox;
        private System.Windows.Forms.CheckBox preNameConditionalBox;
        private System.Windows.Forms.CheckBox postAddressConditionalBox;
        private Controls.AddRemoveElementConfig prefixConfig;
        private Janus.Windows.UI.Tab.UITab uiTab1;
        private Janus.Windows.UI.Tab.UITabPage uiTabPage1;
        private Janus.Windows.UI.Tab.UITabPage uiTabPage2;
        private System.Windows.Forms.Panel panel1;
    }
}

/*
 * Shows a borderless, always-on-top about box and fills its labels from registration data. The
 * base form first shows the executing assembly's file version. If a client was supplied, its Load
 * handler then calls the virtual formLoad, which replaces that text with register info after the
 * version policy has adjusted it. Dragging the top panel moves the window through the shared
 * isMouseDown and mouseOffset fields, which are set on a left press, used on move and cleared on
 * release. The derived form adds OS, user, expiry and serial labels, plus a button that closes the
 * form and starts an installed utility.
 */
using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using CSharpShareCode;

namespace SolnoVel
{
    public class IMECopyRightForm : SolnoVel.GOWidgets.GOWForm
    {
        /// <summary>
        /// Drag state: true only between a left-button press and release on panel2.
        /// </summary>
        private bool isMouseDown = false;
        /// <summary>
        /// Negative offset from the cursor to the form's top-left corner, captured on press.
        /// </summary>
        private System.Drawing.Point mouseOffset;
        protected GoingKernel m_goingKernel;
        protected GOImeClientClrWrapper m_clrClient;

        private IContainer components = null;
        protected Panel panel2;
        protected Label lblBuidDate;
        protected Label lblClose;

        /// <summary>
        /// client may be null; formLoad then returns early and the label keeps the assembly file
        /// version. InitializeComponent must run before lblBuidDate is touched.
        /// </summary>
        public IMECopyRightForm(GOImeClientClrWrapper client = null)
        {
          
            m_clrClient = client;
            InitializeComponent();
            this.BackgroundImage = Go9Resources.IconProvider.GetCopyRightImage;
            try
            {
                ShowAssebmlyVersion();
            }
            catch
            {
                // If the version lookup throws, the label is blanked rather than left with the
                // designer text.
                lblBuidDate.Text = "";
            }
        }

        private void ShowAssebmlyVersion()
        {
            Assembly ass = Assembly.GetExecutingAssembly();
            // Reads the version resource of the file at the assembly's location on disk.
            System.Diagnostics.FileVersionInfo fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(ass.Location);
            lblBuidDate.Text = fileVersion.FileVersion;
        }

        /// <summary>
        /// Load fires after the constructor, so formLoad's text replaces the version set there.
        /// </summary>
        private void IMECopyRightForm_Load(object sender, EventArgs e)
        {
            formLoad();
        }

        private void ClickToCloseForm(object sender, MouseEventArgs e)
        {
            this.Close();
        }
        private void IMECopyRightForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }

        private void panel2_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                // The new location is the screen cursor plus the stored offset. For a press at
                // (10,5) with a border width of 4, the offset is (-14,-5), and a cursor at
                // (300,200) puts the form at (286,195).
                Point mousePos = Control.MousePosition;
                mousePos.Offset(mouseOffset.X, mouseOffset.Y);
                this.Location = mousePos;
            }
        }

        private void panel2_MouseUp(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Left)
            {
                isMouseDown = false;
            }
        }

        private void panel2_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                int xOffset = -e.X - SystemInformation.FrameBorderSize.Width;
                int yOffset = -e.Y - 0;
                mouseOffset = new Point(xOffset, yOffset);
                isMouseDown = true;
            }
        }

        /// <summary>
        /// Virtual; the derived form replaces it without calling this version.
        /// </summary>
        protected virtual void formLoad()
        {
            if (m_clrClient == null)
            {
                return;
            }

            RegisterInfo info = m_clrClient.getRegisterInfo();
            // The version policy may replace the info before anything is shown.
            info = GoingKernel.Instance.VersionPolicy.OverrideRegisterInfo(info);

            try
            {
                // Cleared first so a null info, which throws on member access, leaves an empty
                // label and a log entry.
                lblBuidDate.Text = "";
                lblBuidDate.Text = info.buildDate + "," + info.output;
                
            }
            catch (Exception exp)
            {
                FileLogController.WriteToErrLog("IMECopyRightForm_Load", exp);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IMECopyRightForm));
            this.lblBuidDate = new Label();
            this.lblClose = new Label();
            this.panel2 = new Panel();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblBuidDate
            // 
            this.lblBuidDate.AutoSize = true;
            this.lblBuidDate.BackColor = Color.Transparent;
            this.lblBuidDate.Font = new Font("Times New Roman", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblBuidDate.ForeColor = Color.Black;
            this.lblBuidDate.Location = new Point(138, 84);
            this.lblBuidDate.Name = "lblBuidDate";
            this.lblBuidDate.Size = new Size(52, 19);
            this.lblBuidDate.TabIndex = 11;
            this.lblBuidDate.Text = "V10.0.";
            // 
            // lblClose
            // 
            this.lblClose.AutoSize = true;
            this.lblClose.BackColor = Color.Transparent;
            this.lblClose.Cursor = Cursors.Hand;
            this.lblClose.Image = ((Image)(resources.GetObject("lblClose.Image")));
            this.lblClose.Location = new Point(418, 11);
            this.lblClose.Name = "lblClose";
            this.lblClose.Size = new Size(15, 14);
            this.lblClose.TabIndex = 4;
            this.lblClose.Text = "  ";
            this.lblClose.MouseClick += new MouseEventHandler(this.ClickToCloseForm);
            // 
            // panel2
            // 
            this.panel2.BackColor = Color.Transparent;
            this.panel2.Controls.Add(this.lblClose);
            this.panel2.Cursor = Cursors.SizeAll;
            this.panel2.Location = new Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(533, 35);
            this.panel2.TabIndex = 7;
            this.panel2.MouseDown += new MouseEventHandler(this.panel2_MouseDown);
            this.panel2.MouseMove += new MouseEventHandler(this.panel2_MouseMove);
            this.panel2.MouseUp += new MouseEventHandler(this.panel2_MouseUp);
            // 
            // IMECopyRightForm
            // 
            this.AutoScaleDimensions = new SizeF(7F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.BackgroundImage = ((Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new Size(445, 398);
            this.ControlBox = false;
            this.Controls.Add(this.lblBuidDate);
            this.Controls.Add(this.panel2);
            this.Cursor = Cursors.Default;
            this.Font = new Font("新細明體", 10F);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IMECopyRightForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Load += new EventHandler(this.IMECopyRightForm_Load);
            this.KeyDown += new KeyEventHandler(this.IMECopyRightForm_KeyDown);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    public class IMECopyRightFormGoing : IMECopyRightForm
    {
        private IContainer components = null;
        protected Label lblWindowOs;
        protected Label lblUserName;
        protected Label lblExpireDate;
        protected Label lblProductSN;
        protected Label lblDiskSN;
        private Button btnRegister;

        /// <summary>
        /// The base constructor, including its InitializeComponent, runs first. This
        /// InitializeComponent then resizes the inherited controls and adds its own. The base Load
        /// handler still calls the overriding formLoad.
        /// </summary>
        public IMECopyRightFormGoing(GOImeClientClrWrapper client) : base(client)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Blanks every label so that fields not reached after an exception show nothing instead of
        /// designer placeholders.
        /// </summary>
        private void clearOut()
        {
            lblBuidDate.Text = string.Empty;
            lblWindowOs.Text = string.Empty;
            lblUserName.Text = string.Empty;
            lblExpireDate.Text = string.Empty;
            lblProductSN.Text = string.Empty;
            lblDiskSN.Text = string.Empty;
        }

        private string GetExpireDate(string expiredDateString)
        {
            if(string.IsNullOrEmpty(expiredDateString))
            {
                return string.Empty;
            }

            // This parse sits outside the try, so a bad string throws to formLoad's catch.
            DateTime expiredDate = Convert.ToDateTime(expiredDateString);
            string result = "";
            try
            {
                // A stored 2000/12/31 is treated the same as 3000/12/31, and both show the fixed
                // text instead of a date.
                if (expiredDate.Year == 2000 && expiredDate.Month == 12 && expiredDate.Day == 31)
                {
                    expiredDateString = "3000/12/31";
                    expiredDate = Convert.ToDateTime(expiredDateString);
                }

                if (expiredDate.Year == 3000 && expiredDate.Month == 12 && expiredDate.Day == 31)
                {
                    result = "永久使用";
                }
                else
                {
                    // Formatted with the current culture's short date pattern.
                    result = expiredDate.ToShortDateString();
                }
            }
            catch (Exception exp)
            {
                FileLogController.WriteToErrLog("Copyright.GetExpireDate", exp);
            }

            return result;
        }

        protected override void formLoad()
        {
            if (m_clrClient == null)
            {
                return;
            }

            RegisterInfo info = m_clrClient.getRegisterInfo();
            info = GoingKernel.Instance.VersionPolicy.OverrideRegisterInfo(info);

            try
            {
                clearOut();
                // Unlike the base form, only buildDate is shown, without output.
                lblBuidDate.Text = info.buildDate;
                lblWindowOs.Text = this.GetOperatingSystemDisplayName();
                lblDiskSN.Text = info.diskSerialNumber;
                lblExpireDate.Text = GetExpireDate(info.expiredDate);
                lblUserName.Text = info.userName;
                lblProductSN.Text = info.productSN;

            }
            catch (Exception exp)
            {
                FileLogController.WriteToErrLog("IMECopyRightFormGoing_Load", exp);
            }
        }

        private string GetOSName()
        {
            RegistryController regController = new RegistryController(Microsoft.Win32.Registry.LocalMachine);
            string result = regController.LoadString("*SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion:ProductName", "", "");
            if (string.IsNullOrEmpty(result))
            {
                // Used when the registry value is null or empty.
                return "Unknown OS";
            }

            return result;
        }

        private string GetOperatingSystemDisplayName()
        {
            System.Globalization.CultureInfo lang = System.Globalization.CultureInfo.InstalledUICulture;

            string os_type_name = "";

            if (Go9.is64BitWindows())
            {
                os_type_name = " 64bit ";
            }
            else
            {
                os_type_name = " 32bit ";
            }

            // With ProductName "X", 64-bit, language "ENU" and an empty service pack, the result
            // is "X 64bit  ENU ", with a double space from the two concatenated separators.
            os_type_name += " " + lang.ThreeLetterWindowsLanguageName + " " + Environment.OSVersion.ServicePack;
            return GetOSName() + os_type_name;
        }

        private void OpenRegisterAP()
        {
            string UtilPath = "";
            string Argv = "";

            try
            {
                UtilPath = Path.Combine(GoingKernel.Instance.GetInstallDirFromKernel(), "Go9Util.exe");
                // If the utility is missing, nothing is launched and nothing is logged.
                if (!File.Exists(UtilPath))
                    return;

                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = UtilPath;
                p.StartInfo.WorkingDirectory = GoingKernel.Instance.GetInstallDirFromKernel();
                Argv = "/openreg";
                p.StartInfo.Arguments = Argv;
                // Launched through the shell with /openreg, working in the install directory.
                // Start failures are logged and not rethrown.
                p.StartInfo.UseShellExecute = true;
                p.Start();
            }
            catch (Exception ex)
            {
                FileLogController.WriteToErrLog("Copyright.OpenRegisterAP", ex);
            }
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            // The form closes first; the method still runs on, so the utility starts afterwards.
            this.Close();
            this.OpenRegisterAP();
        }

        private void btnRegister_MouseLeave(object sender, EventArgs e)
        {
            // Restores the normal image; MouseMove sets the highlighted one on each move over the
            // button.
            btnRegister.Image = Go9Resources.IconProvider.getRegisterImage(false);
        }

        private void btnRegister_MouseMove(object sender, MouseEventArgs e)
        {
            btnRegister.Image = Go9Resources.IconProvider.getRegisterImage(true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Widens panel2, moves and enlarges lblBuidDate, and anchors lblClose to the right. The
        /// chain of SetChildIndex(…, 0) calls leaves the last one, btnRegister, at the front of the
        /// z-order.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IMECopyRightFormGoing));
            this.lblWindowOs = new Label();
            this.lblUserName = new Label();
            this.lblExpireDate = new Label();
            this.lblProductSN = new Label();
            this.lblDiskSN = new Label();
            this.btnRegister = new Button();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panel2.Size = new Size(609, 35);
            // 
            // lblBuidDate
            // 
            this.lblBuidDate.BackColor = Color.Transparent;
            this.lblBuidDate.Font = new Font("Times New Roman", 14.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblBuidDate.ForeColor = Color.FromArgb(55, 55, 55);
            this.lblBuidDate.Location = new Point(237, 331);
            this.lblBuidDate.Size = new Size(46, 21);
            this.lblBuidDate.Text = "V9.0";
            this.lblBuidDate.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblClose
            // 
            this.lblClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblClose.Location = new Point(564, 9);
            // 
            // lblWindowOs
            // 
            this.lblWindowOs.AutoSize = true;
            this.lblWindowOs.BackColor = Color.Transparent;
            this.lblWindowOs.Font = new Font("Times New Roman", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblWindowOs.ForeColor = Color.FromArgb(55, 55, 55);
            this.lblWindowOs.Location = new Point(102, 360);
            this.lblWindowOs.Name = "lblWindowOs";
            this.lblWindowOs.Size = new Size(44, 19);
            this.lblWindowOs.TabIndex = 12;
            this.lblWindowOs.Text = "V9.0.";
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.BackColor = Color.Transparent;
            this.lblUserName.Font = new Font("Times New Roman", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblUserName.ForeColor = Color.FromArgb(55, 55, 55);
            this.lblUserName.Location = new Point(102, 382);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new Size(44, 19);
            this.lblUserName.TabIndex = 13;
            this.lblUserName.Text = "V9.0.";
            // 
            // lblExpireDate
            // 
            this.lblExpireDate.AutoSize = true;
            this.lblExpireDate.BackColor = Color.Transparent;
            this.lblExpireDate.Font = new Font("Times New Roman", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblExpireDate.ForeColor = Color.FromArgb(55, 55, 55);
            this.lblExpireDate.Location = new Point(102, 406);
            this.lblExpireDate.Name = "lblExpireDate";
            this.lblExpireDate.Size = new Size(44, 19);
            this.lblExpireDate.TabIndex = 14;
            this.lblExpireDate.Text = "V9.0.";
            // 
            // lblProductSN
            // 
            this.lblProductSN.AutoSize = true;
            this.lblProductSN.BackColor = Color.Transparent;
            this.lblProductSN.Font = new Font("Times New Roman", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblProductSN.ForeColor = Color.FromArgb(55, 55, 55);
            this.lblProductSN.Location = new Point(102, 429);
            this.lblProductSN.Name = "lblProductSN";
            this.lblProductSN.Size = new Size(44, 19);
            this.lblProductSN.TabIndex = 15;
            this.lblProductSN.Text = "V9.0.";
            // 
            // lblDiskSN
            // 
            this.lblDiskSN.AutoSize = true;
            this.lblDiskSN.BackColor = Color.Transparent;
            this.lblDiskSN.Font = new Font("Times New Roman", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblDiskSN.ForeColor = Color.FromArgb(55, 55, 55);
            this.lblDiskSN.Location = new Point(102, 450);
            this.lblDiskSN.Name = "lblDiskSN";
            this.lblDiskSN.Size = new Size(44, 19);
            this.lblDiskSN.TabIndex = 16;
            this.lblDiskSN.Text = "V9.0.";
            // 
            // btnRegister
            // 
            this.btnRegister.AutoEllipsis = true;
            this.btnRegister.BackColor = Color.Transparent;
            this.btnRegister.BackgroundImageLayout = ImageLayout.None;
            this.btnRegister.Cursor = Cursors.Hand;
            this.btnRegister.FlatAppearance.BorderSize = 0;
            this.btnRegister.FlatStyle = FlatStyle.Flat;
            this.btnRegister.ForeColor = Color.Transparent;
            this.btnRegister.Image = ((Image)(resources.GetObject("btnRegister.Image")));
            this.btnRegister.Location = new Point(488, 404);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new Size(91, 21);
            this.btnRegister.TabIndex = 17;
            this.btnRegister.TabStop = false;
            this.btnRegister.UseVisualStyleBackColor = false;
            this.btnRegister.Click += new EventHandler(this.btnRegister_Click);
            this.btnRegister.MouseLeave += new EventHandler(this.btnRegister_MouseLeave);
            this.btnRegister.MouseMove += new MouseEventHandler(this.btnRegister_MouseMove);
            // 
            // IMECopyRightFormGoing
            // 
            this.AutoScaleDimensions = new SizeF(7F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = ((Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new Size(608, 606);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.lblDiskSN);
            this.Controls.Add(this.lblProductSN);
            this.Controls.Add(this.lblExpireDate);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.lblWindowOs);
            this.Name = "IMECopyRightFormGoing";
            this.Controls.SetChildIndex(this.lblBuidDate, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.Controls.SetChildIndex(this.lblWindowOs, 0);
            this.Controls.SetChildIndex(this.lblUserName, 0);
            this.Controls.SetChildIndex(this.lblExpireDate, 0);
            this.Controls.SetChildIndex(this.lblProductSN, 0);
            this.Controls.SetChildIndex(this.lblDiskSN, 0);
            this.Controls.SetChildIndex(this.btnRegister, 0);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

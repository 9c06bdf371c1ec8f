/*
 * Checks or changes the password held by the shared LockControl. While locked, Apply compares the
 * typed text with the stored password and unlocks on a match. While unlocked, it stores the typed
 * text as the new password. A successful Apply goes back two pages, Exit goes back one, and a
 * failure keeps the page open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PelbeDex
{
    /// <summary>
    /// Locked: the right password unlocks the settings. Unlocked: the text typed becomes the
    /// password. Either way it then goes back two pages, to the temperature page.
    /// </summary>
    public class Panel_Password : MiddleClass
    {
        protected ChangePageDelegate _changepage;
        protected LockControl _lockControl;

        public override bool IsType(String id)
        {
            if (0 == String.Compare(id, "Panel_Password"))
                return true;

            return false;
        }

        public Panel_Password(ChangePageDelegate ChangePage, LockControl lockControl)
        {
            InitializeComponent();

            _changepage = ChangePage;
            _lockControl = lockControl;

            // The label is chosen once here, so it does not follow lock changes made while the
            // page is shown.
            if (_lockControl.Unlocked)
                label3.Text = "New password:";

            UpdateData();
        }

        public override void UpdateData()
        {
            label9.Text = DateTime.Now.ToString();
        }

        /// <summary>
        /// Exit
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Invoke(this._changepage, PageListItem.P_Previous);
        }

        /// <summary>
        /// Apply
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            if (_lockControl.Unlocked)
            {
                // An empty new password is refused before SetPassword is reached.
                if (textBox1.Text.Length == 0)
                {
                    MessageBox.Show("Enter a new password", "Password", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Setting a password does not change Unlocked; the page just leaves.
                _lockControl.SetPassword(textBox1.Text);
            }
            else if (String.Compare(textBox1.Text, _lockControl.GetPassword()) == 0)
            {
                _lockControl.Unlocked = true;
            }
            else
            {
                MessageBox.Show("Incorrect password", "Password", MessageBoxButtons.OK, MessageBoxIcon.Error);
                textBox1.Text = "";
                return;
            }

            // Both successful branches reach this call, while the two failure paths return before
            // it.
            Invoke(this._changepage, PageListItem.P_BackTwo);
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// PasswordChar masks the typed characters as asterisks. The border window frames the text
        /// box from behind because it is added to Controls last.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.borderWindow1 = new PelbeDex.BorderWindow();
            this.bitmapButton1 = new PelbeDex.BitmapButton();
            this.bitmapButton2 = new PelbeDex.BitmapButton();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::PelbeDex.Properties.Resources.b152_password;
            this.pictureBox1.Location = new System.Drawing.Point(10, 10);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(76, 76);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabStop = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(110, 10);
            this.label6.Name = "label6";
            this.label6.Text = "Password";
            // 
            // label9
            // 
            this.label9.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label9.ForeColor = System.Drawing.Color.White;
            this.label9.Location = new System.Drawing.Point(260, 10);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(369, 26);
            this.label9.Text = "..";
            this.label9.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(60, 200);
            this.label3.Name = "label3";
            this.label3.Text = "Password:";
            // 
            // textBox1
            // 
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(380, 200);
            this.textBox1.Name = "textBox1";
            this.textBox1.PasswordChar = '*';
            this.textBox1.Size = new System.Drawing.Size(190, 37);
            this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // borderWindow1
            // 
            this.borderWindow1.BackColor = System.Drawing.Color.Transparent;
            this.borderWindow1.BottomRight = true;
            this.borderWindow1.ForeColor = System.Drawing.Color.White;
            this.borderWindow1.Location = new System.Drawing.Point(380, 190);
            this.borderWindow1.Name = "borderWindow1";
            this.borderWindow1.Radius = ((uint)(10u));
            this.borderWindow1.Size = new System.Drawing.Size(196, 50);
            this.borderWindow1.TopLeft = true;
            // 
            // bitmapButton1
            // 
            this.bitmapButton1.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_exit_p;
            this.bitmapButton1.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_exit;
            this.bitmapButton1.Location = new System.Drawing.Point(463, 397);
            this.bitmapButton1.Name = "bitmapButton1";
            this.bitmapButton1.Size = new System.Drawing.Size(76, 76);
            this.bitmapButton1.Click += new System.EventHandler(this.button1_Click);
            // 
            // bitmapButton2
            // 
            this.bitmapButton2.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_apply_p;
            this.bitmapButton2.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_apply;
            this.bitmapButton2.Location = new System.Drawing.Point(553, 397);
            this.bitmapButton2.Name = "bitmapButton2";
            this.bitmapButton2.Size = new System.Drawing.Size(76, 76);
            this.bitmapButton2.Click += new System.EventHandler(this.button2_Click);
            // 
            // Panel_Password
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.bitmapButton2);
            this.Controls.Add(this.bitmapButton1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.borderWindow1);
            this.Name = "Panel_Password";
            this.Size = new System.Drawing.Size(640, 480);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBox1;
        private BorderWindow borderWindow1;
        private BitmapButton bitmapButton1;
        private BitmapButton bitmapButton2;
    }
}

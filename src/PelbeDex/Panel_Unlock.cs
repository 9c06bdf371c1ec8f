/*
 * Reads the LockControl's Unlocked flag once, in the constructor, and picks the status text, the
 * lock-button caption and icon, and whether the new-password button shows. UpdateData refreshes
 * only the clock, so the display keeps the state from construction time. The click handlers read
 * the flag afresh, and they leave the page through the page-change delegate.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PelbeDex
{
    /// <summary>
    /// Shows whether the sensor's settings are locked. Locked: unlock goes to the password page.
    /// Unlocked: lock locks them and goes back; password goes to the password page to set a new one.
    /// </summary>
    public class Panel_Unlock : MiddleClass
    {
        protected ChangePageDelegate _changepage;
        protected LockControl _lockControl;

        public override bool IsType(String id)
        {
            if (0 == String.Compare(id, "Panel_Unlock"))
                return true;

            return false;
        }

        public Panel_Unlock(ChangePageDelegate ChangePage, LockControl lockControl)
        {
            InitializeComponent();

            _changepage = ChangePage;
            _lockControl = lockControl;

            // The state is read only here, so the panel must be rebuilt to show a later change.
            if (_lockControl.Unlocked)
            {
                label1.Text = "Settings are unlocked";
                label2.Text = "Lock";
                // Replaces the password images that InitializeComponent gave lockButton, so only
                // the unlocked state gets the unlock icon.
                lockButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_unlock;
                lockButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_unlock_p;
            }
            else
            {
                label1.Text = "Settings are locked";
                label2.Text = "Unlock";
                // A new password can only be set while unlocked.
                passwordButton.Visible = false;
                label3.Visible = false;
            }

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
        /// Lock or unlock
        /// </summary>
        private void lockButton_Click(object sender, EventArgs e)
        {
            // Tests the flag as it is at click time, not the state the constructor displayed.
            if (_lockControl.Unlocked)
            {
                // Cleared before the page change so that whatever page appears next already sees
                // the locked state.
                _lockControl.Unlocked = false;
                Invoke(this._changepage, PageListItem.P_Previous);
            }
            else
                Invoke(this._changepage, PageListItem.P_Password);
        }

        /// <summary>
        /// New password
        /// </summary>
        private void passwordButton_Click(object sender, EventArgs e)
        {
            // Same target as unlocking from the locked state. The two differ only in the Unlocked
            // flag, which was true when this panel was built, since the button is otherwise
            // hidden.
            Invoke(this._changepage, PageListItem.P_Password);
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
        /// Layout on a 640x480 black screen: lockButton sits bottom-left at x 10, passwordButton at
        /// x 120 and the exit button at x 463. Each has a caption 27 pixels above it.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lockButton = new PelbeDex.BitmapButton();
            this.label2 = new System.Windows.Forms.Label();
            this.passwordButton = new PelbeDex.BitmapButton();
            this.label3 = new System.Windows.Forms.Label();
            this.bitmapButton1 = new PelbeDex.BitmapButton();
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
            this.label6.Text = "Lock";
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
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 24F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(0, 150);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(640, 45);
            this.label1.Text = "..";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lockButton
            // 
            this.lockButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_password_p;
            this.lockButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_password;
            this.lockButton.Location = new System.Drawing.Point(10, 397);
            this.lockButton.Name = "lockButton";
            this.lockButton.Size = new System.Drawing.Size(76, 76);
            this.lockButton.Click += new System.EventHandler(this.lockButton_Click);
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(10, 370);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 24);
            this.label2.Text = "..";
            // 
            // passwordButton
            // 
            this.passwordButton.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_password_p;
            this.passwordButton.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_password1;
            this.passwordButton.Location = new System.Drawing.Point(120, 397);
            this.passwordButton.Name = "passwordButton";
            this.passwordButton.Size = new System.Drawing.Size(76, 76);
            this.passwordButton.Click += new System.EventHandler(this.passwordButton_Click);
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(120, 370);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 24);
            this.label3.Text = "New password";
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
            // Panel_Unlock
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.passwordButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lockButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bitmapButton1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label9);
            this.Name = "Panel_Unlock";
            this.Size = new System.Drawing.Size(640, 480);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label1;
        private BitmapButton lockButton;
        private System.Windows.Forms.Label label2;
        private BitmapButton passwordButton;
        private System.Windows.Forms.Label label3;
        private BitmapButton bitmapButton1;
    }
}

namespace PelbeDex
{
    partial class ConnectionList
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionList));
            this.listView1 = new System.Windows.Forms.ListView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.label6 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.bitmapButton2 = new PelbeDex.BitmapButton();
            this.bitmapButton1 = new PelbeDex.BitmapButton();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.listView1.AllowDrop = true;
            this.listView1.BackColor = System.Drawing.Color.Black;
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listView1.ForeColor = System.Drawing.Color.White;
            this.listView1.Location = new System.Drawing.Point(12, 116);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(616, 255);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "b152-pyrobus.png");
            this.imageList1.Images.SetKeyName(1, "b152-pyromini_a.png");
            this.imageList1.Images.SetKeyName(2, "b152-extemp.png");
            this.imageList1.Images.SetKeyName(3, "b152-pyrousb.png");
            this.imageList1.Images.SetKeyName(4, "b152-comport.png");
            this.imageList1.Images.SetKeyName(5, "b152-pyrobus-p.png");
            this.imageList1.Images.SetKeyName(6, "b152-pyromini-p.png");
            this.imageList1.Images.SetKeyName(7, "b152-extemp-p.png");
            this.imageList1.Images.SetKeyName(8, "b152-pyrousb-p.png");
            this.imageList1.Images.SetKeyName(9, "b152-comport-p.png");
            this.imageList1.Images.SetKeyName(10, "b152-pyrominibus.png");
            this.imageList1.Images.SetKeyName(11, "b152-pyrominibus-p.png");
            this.imageList1.Images.SetKeyName(12, "b152-pyrominiusb.png");
            this.imageList1.Images.SetKeyName(13, "b152-pyrominiusb-p.png");
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(110, 10);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(156, 24);
            this.label6.TabIndex = 40;
            this.label6.Text = "Connection List";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::PelbeDex.Properties.Resources.b152_search;
            this.pictureBox1.Location = new System.Drawing.Point(10, 10);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(76, 76);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 39;
            this.pictureBox1.TabStop = false;
            // 
            // bitmapButton2
            // 
            this.bitmapButton2.Image_ButtonDisabled = null;
            this.bitmapButton2.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_exit_p;
            this.bitmapButton2.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_exit;
            this.bitmapButton2.Location = new System.Drawing.Point(462, 400);
            this.bitmapButton2.Name = "bitmapButton2";
            this.bitmapButton2.Size = new System.Drawing.Size(76, 76);
            this.bitmapButton2.TabIndex = 38;
            this.bitmapButton2.Click += new System.EventHandler(this.bitmapButton2_Click);
            // 
            // bitmapButton1
            // 
            this.bitmapButton1.Image_ButtonDisabled = null;
            this.bitmapButton1.Image_ButtonDown = global::PelbeDex.Properties.Resources.b152_apply_p;
            this.bitmapButton1.Image_ButtonUp = global::PelbeDex.Properties.Resources.b152_apply;
            this.bitmapButton1.Location = new System.Drawing.Point(552, 400);
            this.bitmapButton1.Name = "bitmapButton1";
            this.bitmapButton1.Size = new System.Drawing.Size(76, 76);
            this.bitmapButton1.TabIndex = 37;
            this.bitmapButton1.Click += new System.EventHandler(this.bitmapButton1_Click);
            // 
            // ConnectionList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(640, 480);
            this.ControlBox = false;
            this.Controls.Add(this.label6);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.bitmapButton2);
            this.Controls.Add(this.bitmapButton1);
            this.Controls.Add(this.listView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "ConnectionList";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "..";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ImageList imageList1;
        private BitmapButton bitmapButton2;
        private BitmapButton bitmapButton1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label6;
    }
}

/*
 * Builds a verification dialog on InfoDialog: a picture box above a text box, with the base's
 * message label hidden and Cancel then OK added as buttons. The picture is fetched only when the
 * form's Load event runs, from the address given to the constructor, and CaptchaText returns what
 * was typed. A null or empty address, or a failed download, leaves the picture empty and the
 * dialog still opens.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;
using DrariFen.Utility;

namespace DrariFen.Client.UI.CustomForms
{
    /// <summary>
    /// Shows the captcha picture the sign-in service asked for and takes the letters the user
    /// reads in it (CaptchaText). The picture is loaded from its address when the form opens.
    /// </summary>
    public class CaptchaForm : InfoDialog
    {
        private PictureBox pictureCaptcha;
        private TextBox txtCaptcha;
        private string mCaptchaUrl;

        public CaptchaForm(string captchaUrl)
        {
            // Kept until Load, where it is the only source of the picture.
            mCaptchaUrl = captchaUrl;

            this.pictureCaptcha = new PictureBox();
            this.pictureCaptcha.Location = new Point(100, 50);
            this.pictureCaptcha.Size = new Size(200, 70);
            // Zoom scales the picture to fit the 200 x 70 box while keeping its proportions.
            this.pictureCaptcha.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureCaptcha.BorderStyle = BorderStyle.FixedSingle;

            this.txtCaptcha = new TextBox();
            this.txtCaptcha.Location = new Point(100, 128);
            this.txtCaptcha.Size = new Size(200, 20);
            this.txtCaptcha.Name = "txtCaptcha";

            this.lblMessage.Visible = false;
            this.Controls.Add(this.pictureCaptcha);
            this.Controls.Add(this.txtCaptcha);
            this.Text = "Verification";
            this.lblTitle.Text = "Type the characters you see";
            this.pictureIcon.Image = Resource.question_64;
            AddButton("Cancel", DialogResult.Cancel);
            AddButton("OK", DialogResult.OK);
            this.Load += new EventHandler(CaptchaForm_Load);
        }

        public string CaptchaText
        {
            // Trimmed, so leading or trailing spaces typed by the user never count; an empty box
            // gives an empty string.
            get { return txtCaptcha.Text.Trim(); }
        }

        private void CaptchaForm_Load(object sender, EventArgs e)
        {
            // Without an address no request is made.
            if (string.IsNullOrEmpty(mCaptchaUrl))
                return;
            try
            {
                WebRequest request = WebRequest.Create(mCaptchaUrl);
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (MemoryStream copy = new MemoryStream())
                {
                    // The whole response is read into memory first and rewound to position 0, so
                    // the decoder reads the picture from its first byte.
                    stream.CopyTo(copy);
                    copy.Position = 0;
                    pictureCaptcha.Image = Image.FromStream(copy);
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the user still sees the form, with an empty picture.
                DBG.ERROR("CaptchaForm - " + ex.Message);
            }
        }
    }
}

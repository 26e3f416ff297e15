using System;
using System.Drawing;
using System.IO;
using System.Text.Json;
using System.Windows.Forms;
using MacroDeck.Windows.Core;
using MacroDeck.Windows.Security;
using MacroDeck.Windows.UI.Themes;
using QRCoder;

namespace MacroDeck.Windows.UI.Forms
{
    /// <summary>
    /// Shows the pairing token as a QR code with the address and port. It closes with OK once the
    /// phone binds with this token; closed unused, the token is invalidated.
    /// </summary>
    public class PairingForm : Form
    {
        private readonly PairingToken _token;
        private readonly SecurityManager _security;

        public PairingForm(PairingToken token, SecurityManager security, string ip, int port)
        {
            _token = token;
            _security = security;

            Text = LocalizationManager.GetString("Dev_PairQR");
            Size = new Size(420, 520);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            this.SetThemeRole(ThemeRole.Background);

            var picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.White };
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(QrText, QRCodeGenerator.ECCLevel.Q))
            {
                picture.Image = Image.FromStream(new MemoryStream(new PngByteQRCode(data).GetGraphic(10)));
            }

            var lblAddress = new Label
            {
                Text = $"{ip}:{port}",
                Dock = DockStyle.Bottom,
                Height = 50,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = ThemeManager.HeaderFont
            };
            var lblHint = new Label
            {
                Text = LocalizationManager.GetString("Dev_PairHint"),
                Dock = DockStyle.Top,
                Height = 40,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = ThemeManager.NormalFont
            }.SetThemeRole(ThemeRole.TextMuted);

            Controls.Add(picture);
            Controls.Add(lblAddress);
            Controls.Add(lblHint);

            _security.DeviceBound += Security_DeviceBound;
            FormClosed += (s, e) =>
            {
                _security.DeviceBound -= Security_DeviceBound;
                if (DialogResult != DialogResult.OK) _security.InvalidatePairingToken(_token.KeyId);
            };
        }

        /// <summary>
        /// The QR code's text: the token as JSON.
        /// </summary>
        public string QrText => JsonSerializer.Serialize(_token);

        private void Security_DeviceBound(object? sender, string keyId)
        {
            // Raised under the manager's lock on the server's thread, so the close is only queued.
            if (keyId != _token.KeyId || IsDisposed || !IsHandleCreated) return;
            BeginInvoke(new Action(() => DialogResult = DialogResult.OK));
        }
    }
}

using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// PrismaERP_Setup.exe — installeur "une seule fois" de PrismaERP Soft.
///
/// L'exe est autonome : il contient l'archive des fichiers applicatifs dans
/// ses ressources. Lancé depuis n'importe où (USB, Téléchargements, partage
/// réseau), il extrait les fichiers dans le dossier fixe C:\PrismaERP, puis
/// affiche une fenêtre contenant la clé de licence et un bouton de lancement
/// direct de PrilaTia.exe.
/// </summary>
internal static class PrismaSetup
{
    const string Dest = @"C:\PrismaERP";
    const string ExeName = "PrilaTia.exe";
    const string LicName = "licence.txt";
    const string Title = "Installation PrismaERP";

    /// <summary>
    /// Clipboard calls in the button handlers need a single-threaded apartment; this attribute
    /// gives Main one.
    /// </summary>
    [STAThread]
    static int Main()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);

        string licPath = Path.Combine(Dest, LicName);
        string exePath = Path.Combine(Dest, ExeName);

        // ------------------------------------------------------------------
        // 1) Extraction des fichiers fixes dans C:\PrismaERP
        // ------------------------------------------------------------------
        try
        {
            Directory.CreateDirectory(Dest);
            using (Stream res = Assembly.GetExecutingAssembly().GetManifestResourceStream("payload.zip"))
            {
                // A resource name that is not found yields null. Throwing sends it to the same
                // error box and exit code 1.
                if (res == null) throw new Exception("Archive interne introuvable.");
                using (ZipArchive zip = new ZipArchive(res, ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        // Entries with an empty Name are folder entries. They carry no data.
                        if (string.IsNullOrEmpty(e.Name)) continue; // dossier
                        // Only the file name is kept, so archive subfolders are flattened into
                        // Dest. If two entries share a name, the later one overwrites the earlier.
                        string outPath = Path.Combine(Dest, e.Name);
                        // Overwriting lets a rerun replace files left by an earlier install.
                        e.ExtractToFile(outPath, true); // écrasement propre
                    }
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show("Impossible d'extraire les fichiers dans " + Dest + " :\n" + ex.Message,
                Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return 1;
        }

        // ------------------------------------------------------------------
        // 2) Vérification de la clé de licence
        // ------------------------------------------------------------------
        if (!File.Exists(licPath)) { Err("licence.txt introuvable dans " + Dest); return 1; }
        if (!File.Exists(exePath)) { Err("PrilaTia.exe introuvable dans " + Dest); return 1; }
        // Trim drops a trailing newline, so the copied key carries no whitespace.
        string licence = File.ReadAllText(licPath).Trim();

        // ------------------------------------------------------------------
        // 3) Fenêtre d'affichage de la clé + lancement
        // ------------------------------------------------------------------
        Color vert = Color.FromArgb(0, 122, 61);

        Form f = new Form();
        f.Text = Title;
        f.ClientSize = new Size(505, 255);
        f.StartPosition = FormStartPosition.CenterScreen;
        f.FormBorderStyle = FormBorderStyle.FixedDialog;
        f.MaximizeBox = false;
        f.MinimizeBox = false;
        f.TopMost = true;
        f.Font = new Font("Segoe UI", 9F);

        Label intro = new Label();
        intro.Text = "Fichiers installés dans " + Dest + ".\nCopiez la clé de licence ci-dessous, puis cliquez sur « Lancer l'install » et collez-la dans PrilaTia.";
        intro.SetBounds(15, 12, 480, 40);
        f.Controls.Add(intro);

        TextBox tb = new TextBox();
        tb.Multiline = true;
        tb.ReadOnly = true;
        tb.ScrollBars = ScrollBars.Vertical;
        tb.BackColor = Color.White;
        tb.Font = new Font("Consolas", 11F);
        tb.SetBounds(15, 58, 475, 120);
        tb.Text = licence;
        f.Controls.Add(tb);

        Label status = new Label();
        status.SetBounds(15, 228, 300, 20);
        status.ForeColor = vert;
        f.Controls.Add(status);

        Button copier = new Button();
        copier.Text = "Copier la clé";
        copier.SetBounds(15, 190, 140, 32);
        copier.Click += delegate
        {
            // Clipboard.SetText throws on an empty string. An empty licence.txt shows the error in
            // the status label here and is silently ignored in the launch handler.
            try { Clipboard.SetText(licence); status.Text = "Clé copiée dans le presse-papiers"; }
            catch (Exception x) { status.Text = "Copie impossible : " + x.Message; }
        };
        f.Controls.Add(copier);

        Button lancer = new Button();
        lancer.Text = "Lancer l'install";
        lancer.SetBounds(350, 190, 140, 32);
        lancer.BackColor = vert;
        lancer.ForeColor = Color.White;
        lancer.FlatStyle = FlatStyle.Flat;
        lancer.Click += delegate
        {
            try
            {
                // Remet la clé en presse-papiers AVANT de lancer, au cas où
                // le presse-papiers aurait été écrasé (RDP, copie intermédiaire)
                // pendant l'interaction avec l'installeur.
                try { Clipboard.SetText(licence); } catch { }
                // licence.txt est un ticket d'installation ONE-SHOT :
                // le supprimer dès le lancement manuel efface la notion de
                // « première installation » pour les lancements suivants.
                File.Delete(licPath);
                System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(exePath);
                psi.WorkingDirectory = Dest;
                psi.UseShellExecute = true;
                System.Diagnostics.Process.Start(psi);
                // Closing the form ends Application.Run, and Main returns 0.
                f.Close();
            }
            catch (Exception x)
            {
                Err("Erreur au lancement :\n" + x.Message);
            }
        };
        f.Controls.Add(lancer);

        // Pressing Enter triggers the launch.
        f.AcceptButton = lancer;
        Application.Run(f);
        return 0;
    }

    static void Err(string msg)
    {
        MessageBox.Show(msg, Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }
}

/*
 * Shows a borderless window after a download finishes. For file names containing .enc2 or .enc4,
 * when decryption is on in settings, it fetches decryption data, can check CRC32, and decrypts the
 * file on a BackgroundWorker. Static fields are shared by every instance: fileDecrypt holds forms
 * waiting their turn, and processDecrypt flags that a decrypt is under way. Finished, failed or
 * rejected decrypts call filaExec, which shows the next queued form. The worker only stores
 * progress, and timer1_Tick reads it to paint the bar, the percent and the queue label.
 */
using System.ComponentModel;

using System.Linq;

using System.Resources;

using MelteTec.Properties;

using MelteTec.Samsung;

using MelteTec.Serialization;

using ZalritiaMultiThreadDownload;

using ZalritiaMultiThreadDownload.AssociatedIcons;

using Microsoft.CSharp.RuntimeBinder;

using Newtonsoft.Json;

using System;

using System.Collections;

using System.Collections.Generic;

using System.Diagnostics;

using System.Drawing;

using System.IO;

using System.Runtime.CompilerServices;

using System.Runtime.InteropServices;

using System.Runtime.Versioning;

using System.Text.RegularExpressions;

using System.Threading.Tasks;

using System.Windows.Forms;

namespace MelteTec;

public class DownloadCompletedFormSam : Form
{
	/// <summary>
	/// Forms waiting to decrypt, first in first out; filaExec removes and shows index 0.
	/// </summary>
	public static List<DownloadCompletedFormSam> fileDecrypt = new List<DownloadCompletedFormSam>();

	public static string[] filaFileName = new string[30];

	public static int filaFileCount;

	/// <summary>
	/// Set true on construction and cleared when this form's decrypt ends or is skipped;
	/// btnOpenFolder uses it to decide whether to strip the .enc suffix.
	/// </summary>
	public static bool processDecrypt;

	/// <summary>
	/// Total size shown next to the percent; at zero or below only the percent is shown.
	/// </summary>
	public static long sizeTotal;

	private HttpMultiThreadDownloader mtdo;

	private List<ApiJson> jsons;

	private string logic;

	private string crc32;

	private string cryptoType;

	private string file;

	private int progressBarValue;

	/// <summary>
	/// Starts at 100 and becomes 0 only after Crypto.Decrypt returns 0; the timer then pins the bar
	/// at 100%.
	/// </summary>
	private int statusDecrypt = 100;

	/// <summary>
	/// While true, the timer shows the bouncing block and dot animation instead of real progress.
	/// </summary>
	private bool crcStatus;

	/// <summary>
	/// Offset from the cursor to the form's top-left, captured on mouse down for dragging.
	/// </summary>
	private int X;

	private int Y;

	/// <summary>
	/// Bounce direction for the CRC animation: 0 moves right, 1 moves left.
	/// </summary>
	private int efeito;

	private int pontos;

	private int cronometro;

	/// <summary>
	/// Starts at -1 so the first tick always refreshes the queue label, since a count is never
	/// negative.
	/// </summary>
	private int _ultimaContagemFila = -1;

	private IContainer components;

	private PictureBox pictureBox1;

	private TextBox txtPath;

	private Button btnClose;

	private Button btnOpenFile;

	private Button btnOpenFolder;

	private Panel panel1;

	private Panel pnlSamsung;

	private Panel pnlProgressDad;

	private Panel pnlProgressBar;

	private Label lblProgress;

	private System.Windows.Forms.Timer timer1;

	private Label lblTitle;

	private Label lblStatus;

	private ComboBox comboBox1;

	private Label lblQueueInfo;

	private ToolTip tooltipQueue;

	private Button btnHash;

	[DllImport("Gdi32.dll")]
	private static extern nint CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);

	[DllImport("Gdi32.dll")]
	private static extern bool DeleteObject(nint hObject);

	public DownloadCompletedFormSam(HttpMultiThreadDownloader downloader)
	{
		InitializeComponent();
		try
		{
			base.Icon = Resources.logo_zalritia_16x16;
		}
		catch
		{
		}
		// The form has no border, so its shape is clipped to a rectangle with 25-pixel rounded
		// corners.
		nint hRgn = CreateRoundRectRgn(0, 0, base.Width, base.Height, 25, 25);
		base.Region = Region.FromHrgn(hRgn); // FromHrgn copia a região: a original é liberada
		DeleteObject(hRgn);
		mtdo = downloader;
		processDecrypt = true;
		base.Load += DownloadCompletedForm_Load;
		// With no title bar, dragging works from the form body and from the title label.
		MouseDown += DownloadCompletedFormSam_MouseDown;
		MouseMove += DownloadCompletedFormSam_MouseMove;
		lblTitle.MouseDown += DownloadCompletedFormSam_MouseDown;
		lblTitle.MouseMove += DownloadCompletedFormSam_MouseMove;
	}

	private void DownloadCompletedFormSam_MouseDown(object sender, MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Left)
		{
			// For example, a form at Left 300 with the cursor at 350 stores X = -50; moving the
			// cursor to 400 then puts Left at 350.
			X = base.Left - Control.MousePosition.X;
			Y = base.Top - Control.MousePosition.Y;
		}
	}

	private void DownloadCompletedFormSam_MouseMove(object sender, MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Left)
		{
			base.Left = X + Control.MousePosition.X;
			base.Top = Y + Control.MousePosition.Y;
		}
	}

	/// <summary>
	/// Decrypts only when the name holds .enc2 or .enc4 after its first character and Decrypt is on
	/// in settings. Every error exit clears processDecrypt and calls filaExec so the next queued
	/// form appears.
	/// </summary>
	private void DownloadCompletedForm_Load(object sender, EventArgs e)
	{
		txtPath.Text = mtdo.FilePath;
		try
		{
			using (Icon fileIcon = IconReader.GetFileIcon(mtdo.FilePath, IconReader.IconSize.Large, false))
			{
				pictureBox1.Image = fileIcon.ToBitmap();
			}
		}
		catch
		{
		}
		Text = Path.GetFileName(mtdo.FilePath);
		bool isEncrypted = Text.IndexOf(".enc2") > 0 || Text.IndexOf(".enc4") > 0;
		bool decryptEnabled = Form1.settingsMain[0].Samsungs[0].Decrypt;
		if (isEncrypted && decryptEnabled)
		{
			lblTitle.Text = "Sam Decrypt: " + Text.Replace(".enc2", "").Replace(".enc4", "");
			pnlSamsung.Visible = true;
			string response;
			// Copy suffixes are removed, so 'fw (2).zip.enc4' looks up the same data as
			// 'fw.zip.enc4'.
			string cleanName = LimparNomeCopia(Text);
			string filePath = Config.samsungPath + "\\" + cleanName + ".dll";
			// A local .dll file named after the cleaned name, if present, supplies the response
			// text instead of the web API.
			if (!File.Exists(filePath))
			{
				response = Tools.post(Tools.WebHost + "/firmware/api/decrypt", "fileName=" + cleanName + "&crypto_type=hex");
			}
			else
			{
				response = FilesCreatedReader.ReadFile(filePath);
			}
			if (response.IndexOf("ErroXT001X2") > -1)
			{
				Tools.message(this, "ErroXT001X2", "");
				pnlSamsung.Visible = false;
				processDecrypt = false;
				filaExec();
			}
			else
			{
				try
				{
					// The response is a single JSON object, so it is wrapped in brackets to parse
					// as a one-item list; a parse failure or an empty list lands in the catch
					// below.
					jsons = JsonConvert.DeserializeObject<List<ApiJson>>("[" + response + "]");
					if (jsons[0].status == "404")
					{
						Tools.message(this, jsons[0].status, "");
						pnlSamsung.Visible = false;
						processDecrypt = false;
						filaExec();
					}
					else
					{
						logic = jsons[0].logic;
						crc32 = jsons[0].crc32;
						cryptoType = jsons[0].crypto_type;
						decrypt();
					}
				}
				catch
				{
					MsgBox.Show(this, Resources.ErroLerApi, Resources.Erro, MessageBoxButtons.OK, MessageBoxIcon.Error);
					pnlSamsung.Visible = false;
					processDecrypt = false;
					filaExec();
				}
			}
		}
		else
		{
			lblTitle.Text = Text;
			processDecrypt = false;
		}
		ConfigurarVisualFila();
	}

	private string LimparNomeCopia(string nomeArquivo)
	{
		// Removes each space-plus-parenthesised number, e.g. 'fw (12).tar.md5' becomes
		// 'fw.tar.md5'.
		return Regex.Replace(nomeArquivo, " \\(\\d+\\)", "");
	}

	/// <summary>
	/// Runs the CRC check and decryption on a worker thread and touches controls only through
	/// Invoke. It returns early, without advancing the queue, when the file's folder is missing.
	/// </summary>
	private void decrypt()
	{
		file = txtPath.Text;
		string directoryName = Path.GetDirectoryName(Path.GetFullPath(file));
		if (!Directory.Exists(directoryName))
		{
			MsgBox.Show(this, Resources.Msg_DiretorioNoExiste + ": " + directoryName);
			return;
		}
		// The output name drops the .enc suffix and gets a ' (n)' suffix if that name exists, so
		// an earlier decrypted file is not overwritten.
		string outputFile = ObterNomeUnico(file.Replace(".enc4", "").Replace(".enc2", ""));
		BackgroundWorker backgroundWorker = new BackgroundWorker();
		backgroundWorker.DoWork += delegate
		{
			if (Form1.settingsMain[0].Samsungs[0].Crc32)
			{
				crcStatus = true;
				lblStatusText(Resources.Label_CheckCRC32);
				try
				{
					// The decimal CRC text is parsed to a uint and its bytes are reversed; on a
					// little-endian machine 305419896 gives bytes 12 34 56 78, most significant
					// first.
					if (!Utility.CRCCheck(file, BitConverter.GetBytes(Convert.ToUInt32(crc32)).Reverse().ToArray()))
					{
						string question = Resources.Msg_Question_VerificacaoErroCRC32;
						if (!MsgBox.Ask(this, question))
						{
							// Declining closes the form and passes the queue on; the return skips
							// decryption.
							Invoke((MethodInvoker)delegate
							{
								Close();
								processDecrypt = false;
								filaExec();
							});
							return;
						}
					}
				}
				catch
				{
				}
				// Reached after a match, after the user accepts a mismatch, or after the check
				// threw.
				crcStatus = false;
			}
			Invoke((MethodInvoker)delegate
			{
				lblProgress.Visible = true;
			});
			Task.Delay(500).Wait();
			lblStatusText(Resources.Label_Decrypting + "...");
			Crypto.SetDecryptKey(logic, "");
			// The progress callback only stores the value for the timer. Error reports are
			// marshalled to the UI thread. A result of 0 means success.
			int result = Crypto.Decrypt(file, outputFile, delegate(int p)
			{
				SetProgressBar(p);
			}, delegate(string code, string msg)
			{
				Invoke((MethodInvoker)delegate
				{
					Tools.message(this, code, msg);
				});
			});
			if (result == 0)
			{
				statusDecrypt = 0;
				// The source is deleted only after success and when Delete is set; a failed delete
				// is ignored.
				if (Form1.settingsMain[0].Samsungs[0].Delete)
				{
					try
					{
						File.Delete(file);
					}
					catch
					{
					}
				}
				lblStatusText(Resources.Label_DescriptografiaConcluido);
				try
				{
					using (Icon fileIcon = IconReader.GetFileIcon(outputFile, IconReader.IconSize.Large, false))
					{
						Invoke((MethodInvoker)delegate
						{
							pictureBox1.Image = Tools.IconToBitmapSeguro(fileIcon);
						});
					}
				}
				catch
				{
				}
				// txtPath now points at the decrypted file, so Open File, Open Folder and Hash act
				// on it.
				Invoke((MethodInvoker)delegate
				{
					pnlSamsung.Visible = false;
					lblTitle.Text = Path.GetFileName(outputFile);
					txtPath.Text = outputFile;
				});
			}
			// Runs after a nonzero result too, letting the next queued form start.
			processDecrypt = false;
			Invoke((MethodInvoker)delegate
			{
				filaExec();
			});
		};
		backgroundWorker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
		{
			// Janela fechada durante o trabalho (o Invoke falhou): a fila segue mesmo assim
			if (e.Error != null)
			{
				processDecrypt = false;
				filaExec();
			}
		};
		backgroundWorker.RunWorkerAsync();
	}

	/// <summary>
	/// Double extensions are kept whole so the counter goes before them: if 'fw.tar.md5' exists
	/// this returns 'fw (1).tar.md5', or 'fw (2).tar.md5' if that exists too.
	/// </summary>
	private string ObterNomeUnico(string caminhoCompleto)
	{
		if (!File.Exists(caminhoCompleto))
		{
			return caminhoCompleto;
		}
		string directoryName = Path.GetDirectoryName(caminhoCompleto);
		string fileName = Path.GetFileName(caminhoCompleto);
		string nomeBase;
		string extensao;
		string nomeBaixo = fileName.ToLower();
		if (nomeBaixo.EndsWith(".zip.enc4"))
		{
			nomeBase = fileName.Substring(0, fileName.Length - 9);
			extensao = ".zip.enc4";
		}
		else if (nomeBaixo.EndsWith(".zip.enc2"))
		{
			nomeBase = fileName.Substring(0, fileName.Length - 9);
			extensao = ".zip.enc2";
		}
		else if (nomeBaixo.EndsWith(".tar.md5"))
		{
			nomeBase = fileName.Substring(0, fileName.Length - 8);
			extensao = ".tar.md5";
		}
		else
		{
			// Any other name splits at its last dot only.
			nomeBase = Path.GetFileNameWithoutExtension(fileName);
			extensao = Path.GetExtension(fileName);
		}
		int i = 1;
		string novoNome;
		do
		{
			string nomeModificado = $"{nomeBase} ({i}){extensao}";
			novoNome = Path.Combine(directoryName, nomeModificado);
			i++;
		}
		while (File.Exists(novoNome));
		return novoNome;
	}

	/// <summary>
	/// Called from the worker thread; it clamps values above 100 and stores them, leaving painting
	/// to timer1_Tick.
	/// </summary>
	public void SetProgressBar(int Progress)
	{
		if (Progress > 100)
		{
			Progress = 100;
		}
		progressBarValue = Progress;
	}

	/// <summary>
	/// Re-enters itself through Invoke when called off the UI thread, so the label is only set on
	/// the UI thread; Refresh repaints at once.
	/// </summary>
	private void lblStatusText(string text)
	{
		if (InvokeRequired)
		{
			Invoke(new MethodInvoker(delegate
			{
				lblStatusText(text);
			}));
		}
		else
		{
			lblStatus.Text = text;
			lblStatus.Refresh();
		}
	}

	/// <summary>
	/// Brings the main window of the single-instance app back to front, ignoring any error.
	/// </summary>
	private void DownloadCompletedForm_FormClosed(object sender, FormClosedEventArgs e)
	{
		try
		{
			if (MelteTec.SingleInstance.App.Instance != null && MelteTec.SingleInstance.App.Instance.MainForm != null)
			{
				MelteTec.SingleInstance.App.Instance.MainForm.Activate();
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Each tick animates or paints progress from fields the worker sets, then refreshes the queue
	/// label.
	/// </summary>
	private void timer1_Tick(object sender, EventArgs e)
	{
		if (Form1.IsShuttingDown)
		{
			return;
		}
		if (crcStatus)
		{
			// cronometro grows by 100 per tick, so a dot is added every tenth tick; after three
			// dots, every dot is stripped from the status text.
			if (pontos < 3)
			{
				cronometro += 100;
				if (cronometro == 1000)
				{
					pontos++;
					cronometro = 0;
					lblStatus.Invoke(new MethodInvoker(delegate
					{
						lblStatus.Text += ".";
					}));
				}
			}
			else
			{
				pontos = 0;
				lblStatus.Text = lblStatus.Text.Replace(".", "");
			}
			pnlProgressBar.Invoke(new MethodInvoker(delegate
			{
				pnlProgressBar.BackColor = Color.FromArgb(0, 126, 249);
				pnlProgressBar.Size = new Size(130, 36);
				// Moves the fixed-width block 20 pixels per tick: right until Left reaches 304,
				// then left until Left drops below 0.
				if (pnlProgressBar.Left < 304 && efeito == 0)
				{
					pnlProgressBar.Left += 20;
				}
				else
				{
					efeito = 1;
				}
				if (pnlProgressBar.Left > -1 && efeito == 1)
				{
					pnlProgressBar.Left += -20;
				}
				else
				{
					efeito = 0;
				}
			}));
		}
		// Returns the bar to the left edge once the CRC animation stops and before real progress
		// arrives.
		if (progressBarValue == 0 && !crcStatus)
		{
			pnlProgressBar.Left = 0;
			pontos = 0;
		}
		if (progressBarValue > 0)
		{
			pnlProgressBar.Invoke(new MethodInvoker(delegate
			{
				// Width is the same share of the parent: 25% of a 400-pixel parent is 100 wide.
				// The colour shifts with progress, (205, 90, 50) at 50 and (255, 140, 0) at 100.
				pnlProgressBar.Size = new Size((int)(pnlProgressDad.Width / 100.0 * progressBarValue), 36);
				int red = Math.Min(255, 155 + progressBarValue);
				int green = Math.Min(255, progressBarValue + 40);
				int blue = Math.Max(0, 100 - progressBarValue);
				pnlProgressBar.BackColor = Color.FromArgb(red, green, blue);
			}));
			lblProgress.Invoke(new MethodInvoker(delegate
			{
				if (statusDecrypt == 0)
				{
					progressBarValue = 100;
					pnlProgressBar.Size = new Size(pnlProgressDad.Width, 36);
				}
				lblProgress.Text = progressBarValue + "%";
				if (sizeTotal > 0)
				{
					// The done size is estimated as percent × sizeTotal / 100, e.g. 50% of
					// 2,000,000 gives 1,000,000; the long cast keeps the product from overflowing
					// int.
					lblProgress.Text += "   " + Tools.SizeSuffix((long)progressBarValue * sizeTotal / 100, 2) + "/" + Tools.SizeSuffix(sizeTotal, 2);
				}
			}));
		}
		AtualizarTextoFila();
	}

	private void btnClose_Click(object sender, EventArgs e)
	{
		Close();
	}

	/// <summary>
	/// Strips the .enc suffixes so the decrypted file opens; errors from starting it are ignored,
	/// and the form closes either way.
	/// </summary>
	private void btnOpenFile_Click(object sender, EventArgs e)
	{
		try
		{
			string path = txtPath.Text.Replace(".enc2", "").Replace(".enc4", "");
			if (File.Exists(path))
			{
				Process.Start(path);
			}
		}
		catch
		{
		}
		Close();
	}

	/// <summary>
	/// Takes the head of the queue and shows it; a null or disposed head is only removed.
	/// </summary>
	private void filaExec()
	{
		if (fileDecrypt.Count > 0)
		{
			DownloadCompletedFormSam downloadCompletedFormSam = fileDecrypt[0];
			fileDecrypt.RemoveAt(0);
			if (downloadCompletedFormSam != null && !downloadCompletedFormSam.IsDisposed)
			{
				downloadCompletedFormSam.Show();
			}
		}
	}

	/// <summary>
	/// Selects the file in Explorer if it exists, otherwise opens its folder if that exists, then
	/// closes.
	/// </summary>
	private void btnOpenFolder_Click(object sender, EventArgs e)
	{
		string filePath = txtPath.Text;
		if (!processDecrypt)
		{
			filePath = filePath.Replace(".enc2", "").Replace(".enc4", "");
		}
		if (File.Exists(filePath))
		{
			Process.Start("explorer.exe", "/select,\"" + filePath + "\"");
		}
		else
		{
			string directoryName = Path.GetDirectoryName(filePath);
			if (Directory.Exists(directoryName))
			{
				Process.Start("explorer.exe", directoryName);
			}
		}
		Close();
	}

	/// <summary>
	/// Styles the queue label only when forms are already waiting at load; AtualizarTextoFila sets
	/// its text and visibility.
	/// </summary>
	private void ConfigurarVisualFila()
	{
		if (fileDecrypt.Count != 0)
		{
			lblQueueInfo.AutoSize = true;
			lblQueueInfo.ForeColor = Color.Orange;
			lblQueueInfo.Font = new Font("Segoe UI", 8f, FontStyle.Bold);
			lblQueueInfo.Cursor = Cursors.Hand;
			tooltipQueue.IsBalloon = false;
			tooltipQueue.ToolTipIcon = ToolTipIcon.Info;
			tooltipQueue.ToolTipTitle = "Decryption Queue";
			tooltipQueue.AutoPopDelay = 10000;
		}
	}

	/// <summary>
	/// Rebuilds the label and tooltip only when the count changes. With 12 queued, the tooltip
	/// lists 10 names and then '... and more 2'.
	/// </summary>
	private void AtualizarTextoFila()
	{
		if (lblQueueInfo == null)
		{
			return;
		}
		int count = fileDecrypt.Count;
		if (count == _ultimaContagemFila)
		{
			return;
		}
		_ultimaContagemFila = count;
		if (count > 0)
		{
			lblQueueInfo.Visible = true;
			lblQueueInfo.Text = $"⏳ {count} File(s) in the queue";
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.AppendLine("Awaiting processing:");
			stringBuilder.AppendLine("-------------------------");
			int position = 1;
			// ToList takes a snapshot, so the loop is unaffected if the list changes.
			foreach (DownloadCompletedFormSam item in fileDecrypt.ToList())
			{
				if (item != null && !item.IsDisposed)
				{
					stringBuilder.AppendLine($"{position}. {item.NomeDoArquivo}");
					position++;
					if (position > 10 && count > 10)
					{
						stringBuilder.AppendLine($"... and more {count - 10}");
						break;
					}
				}
			}
			tooltipQueue.SetToolTip(lblQueueInfo, stringBuilder.ToString());
		}
		else
		{
			lblQueueInfo.Visible = false;
		}
	}

	/// <summary>
	/// The downloaded file's name, used for the entries in the queue tooltip.
	/// </summary>
	public string NomeDoArquivo
	{
		get
		{
			if (mtdo != null && !string.IsNullOrEmpty(mtdo.FilePath))
			{
				return Path.GetFileName(mtdo.FilePath);
			}
			return "Unknown File";
		}
	}

	private void lblQueueInfo_Click(object sender, EventArgs e)
	{
	}

	/// <summary>
	/// Opens the hash tool on the current path, which is the decrypted file after a successful
	/// decrypt.
	/// </summary>
	private void btnHash_Click(object sender, EventArgs e)
	{
		string file = txtPath.Text;
		if (File.Exists(file))
		{
			new FrmHashTool(file).Show();
		}
		else
		{
			MsgBox.Show(this, "The file could not be found for verification.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the controls with layout from resources. timer1 is enabled here, so ticks start as
	/// soon as the form is created. FormBorderStyle None is why the constructor sets a region and
	/// drag handlers.
	/// </summary>
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadCompletedFormSam));
		pictureBox1 = new System.Windows.Forms.PictureBox();
		txtPath = new System.Windows.Forms.TextBox();
		btnClose = new System.Windows.Forms.Button();
		btnOpenFile = new System.Windows.Forms.Button();
		btnOpenFolder = new System.Windows.Forms.Button();
		panel1 = new System.Windows.Forms.Panel();
		btnHash = new System.Windows.Forms.Button();
		pnlSamsung = new System.Windows.Forms.Panel();
		lblQueueInfo = new System.Windows.Forms.Label();
		comboBox1 = new System.Windows.Forms.ComboBox();
		lblStatus = new System.Windows.Forms.Label();
		lblProgress = new System.Windows.Forms.Label();
		pnlProgressDad = new System.Windows.Forms.Panel();
		pnlProgressBar = new System.Windows.Forms.Panel();
		timer1 = new System.Windows.Forms.Timer(components);
		lblTitle = new System.Windows.Forms.Label();
		tooltipQueue = new System.Windows.Forms.ToolTip(components);
		((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
		panel1.SuspendLayout();
		pnlSamsung.SuspendLayout();
		pnlProgressDad.SuspendLayout();
		SuspendLayout();
		resources.ApplyResources(pictureBox1, "pictureBox1");
		pictureBox1.Name = "pictureBox1";
		pictureBox1.TabStop = false;
		tooltipQueue.SetToolTip(pictureBox1, resources.GetString("pictureBox1.ToolTip"));
		resources.ApplyResources(txtPath, "txtPath");
		txtPath.BackColor = System.Drawing.Color.FromArgb(74, 79, 99);
		txtPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
		txtPath.ForeColor = System.Drawing.Color.FromArgb(200, 200, 200);
		txtPath.Name = "txtPath";
		txtPath.ReadOnly = true;
		tooltipQueue.SetToolTip(txtPath, resources.GetString("txtPath.ToolTip"));
		resources.ApplyResources(btnClose, "btnClose");
		btnClose.FlatAppearance.BorderSize = 0;
		btnClose.ForeColor = System.Drawing.Color.White;
		btnClose.Name = "btnClose";
		tooltipQueue.SetToolTip(btnClose, resources.GetString("btnClose.ToolTip"));
		btnClose.UseVisualStyleBackColor = true;
		btnClose.Click += new System.EventHandler(btnClose_Click);
		resources.ApplyResources(btnOpenFile, "btnOpenFile");
		btnOpenFile.BackColor = System.Drawing.Color.FromArgb(46, 51, 73);
		btnOpenFile.FlatAppearance.BorderSize = 0;
		btnOpenFile.ForeColor = System.Drawing.Color.FromArgb(0, 126, 249);
		btnOpenFile.Image = Resources.play_4_24_blue;
		btnOpenFile.Name = "btnOpenFile";
		tooltipQueue.SetToolTip(btnOpenFile, resources.GetString("btnOpenFile.ToolTip"));
		btnOpenFile.UseVisualStyleBackColor = false;
		btnOpenFile.Click += new System.EventHandler(btnOpenFile_Click);
		resources.ApplyResources(btnOpenFolder, "btnOpenFolder");
		btnOpenFolder.BackColor = System.Drawing.Color.FromArgb(46, 51, 73);
		btnOpenFolder.FlatAppearance.BorderSize = 0;
		btnOpenFolder.ForeColor = System.Drawing.Color.FromArgb(0, 126, 249);
		btnOpenFolder.Image = Resources.play_4_24_blue;
		btnOpenFolder.Name = "btnOpenFolder";
		tooltipQueue.SetToolTip(btnOpenFolder, resources.GetString("btnOpenFolder.ToolTip"));
		btnOpenFolder.UseVisualStyleBackColor = false;
		btnOpenFolder.Click += new System.EventHandler(btnOpenFolder_Click);
		resources.ApplyResources(panel1, "panel1");
		panel1.BackColor = System.Drawing.Color.FromArgb(37, 42, 64);
		panel1.Controls.Add(btnHash);
		panel1.Controls.Add(btnOpenFolder);
		panel1.Controls.Add(txtPath);
		panel1.Controls.Add(btnOpenFile);
		panel1.Controls.Add(pictureBox1);
		panel1.Name = "panel1";
		tooltipQueue.SetToolTip(panel1, resources.GetString("panel1.ToolTip"));
		resources.ApplyResources(btnHash, "btnHash");
		btnHash.BackColor = System.Drawing.Color.FromArgb(46, 51, 73);
		btnHash.FlatAppearance.BorderSize = 0;
		btnHash.ForeColor = System.Drawing.Color.FromArgb(0, 126, 249);
		btnHash.Image = Resources.play_4_24_blue;
		btnHash.Name = "btnHash";
		tooltipQueue.SetToolTip(btnHash, resources.GetString("btnHash.ToolTip"));
		btnHash.UseVisualStyleBackColor = false;
		btnHash.Click += new System.EventHandler(btnHash_Click);
		resources.ApplyResources(pnlSamsung, "pnlSamsung");
		pnlSamsung.BackColor = System.Drawing.Color.FromArgb(37, 42, 64);
		pnlSamsung.Controls.Add(lblQueueInfo);
		pnlSamsung.Controls.Add(comboBox1);
		pnlSamsung.Controls.Add(lblStatus);
		pnlSamsung.Controls.Add(lblProgress);
		pnlSamsung.Controls.Add(pnlProgressDad);
		pnlSamsung.Name = "pnlSamsung";
		tooltipQueue.SetToolTip(pnlSamsung, resources.GetString("pnlSamsung.ToolTip"));
		resources.ApplyResources(lblQueueInfo, "lblQueueInfo");
		lblQueueInfo.ForeColor = System.Drawing.Color.FromArgb(0, 126, 249);
		lblQueueInfo.Name = "lblQueueInfo";
		tooltipQueue.SetToolTip(lblQueueInfo, resources.GetString("lblQueueInfo.ToolTip"));
		lblQueueInfo.Click += new System.EventHandler(lblQueueInfo_Click);
		resources.ApplyResources(comboBox1, "comboBox1");
		comboBox1.BackColor = System.Drawing.Color.FromArgb(74, 79, 99);
		comboBox1.ForeColor = System.Drawing.Color.FromArgb(200, 200, 200);
		comboBox1.FormattingEnabled = true;
		comboBox1.Name = "comboBox1";
		tooltipQueue.SetToolTip(comboBox1, resources.GetString("comboBox1.ToolTip"));
		resources.ApplyResources(lblStatus, "lblStatus");
		lblStatus.ForeColor = System.Drawing.Color.FromArgb(0, 126, 249);
		lblStatus.Name = "lblStatus";
		tooltipQueue.SetToolTip(lblStatus, resources.GetString("lblStatus.ToolTip"));
		resources.ApplyResources(lblProgress, "lblProgress");
		lblProgress.ForeColor = System.Drawing.Color.FromArgb(0, 126, 249);
		lblProgress.Name = "lblProgress";
		tooltipQueue.SetToolTip(lblProgress, resources.GetString("lblProgress.ToolTip"));
		resources.ApplyResources(pnlProgressDad, "pnlProgressDad");
		pnlProgressDad.BackColor = System.Drawing.Color.FromArgb(46, 51, 73);
		pnlProgressDad.Controls.Add(pnlProgressBar);
		pnlProgressDad.Name = "pnlProgressDad";
		tooltipQueue.SetToolTip(pnlProgressDad, resources.GetString("pnlProgressDad.ToolTip"));
		resources.ApplyResources(pnlProgressBar, "pnlProgressBar");
		pnlProgressBar.BackColor = System.Drawing.Color.DarkOrange;
		pnlProgressBar.Name = "pnlProgressBar";
		tooltipQueue.SetToolTip(pnlProgressBar, resources.GetString("pnlProgressBar.ToolTip"));
		timer1.Enabled = true;
		timer1.Tick += new System.EventHandler(timer1_Tick);
		resources.ApplyResources(lblTitle, "lblTitle");
		lblTitle.ForeColor = System.Drawing.Color.FromArgb(158, 161, 176);
		lblTitle.Name = "lblTitle";
		tooltipQueue.SetToolTip(lblTitle, resources.GetString("lblTitle.ToolTip"));
		resources.ApplyResources(this, "$this");
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		BackColor = System.Drawing.Color.FromArgb(46, 51, 73);
		Controls.Add(btnClose);
		Controls.Add(lblTitle);
		Controls.Add(pnlSamsung);
		Controls.Add(panel1);
		FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
		Name = "DownloadCompletedFormSam";
		tooltipQueue.SetToolTip(this, resources.GetString("$this.ToolTip"));
		FormClosed += new System.Windows.Forms.FormClosedEventHandler(DownloadCompletedForm_FormClosed);
		((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
		panel1.ResumeLayout(false);
		panel1.PerformLayout();
		pnlSamsung.ResumeLayout(false);
		pnlSamsung.PerformLayout();
		pnlProgressDad.ResumeLayout(false);
		ResumeLayout(false);
		PerformLayout();
	}
}

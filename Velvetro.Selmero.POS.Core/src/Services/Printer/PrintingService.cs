/*
 * Turns a fiscal invoice response into a printed receipt or an HTML file. PrintAsync loads the
 * invoice and the tenant's default settings into instance fields, then starts a PrintDocument. Its
 * PrintPage handler splits the response journal into lines, runs the Fix and Append helpers that
 * insert or add lines, and draws everything before the end marker. It then places a QR code for
 * the verification URL and draws the remaining lines below it. The handler and helpers read only
 * those fields, so PrintAsync must fill them before Print, and two prints on one instance share
 * them. GetReceiptUrlAsync works on its own, writing the journal and the stored QR image into an
 * HTML page.
 */
using Net.Codecrete.QrCodeGenerator;
using Velvetro.Esir;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Framework.Exceptions;
using Velvetro.Mercury.Products;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Fx;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Text;

namespace Velvetro.Selmero.POS.Services.Printer;

public class PrintingService : IPrintingService
{
  /// <summary>
  /// Width limit in inches for the wide-paper QR code. PrintQrCode divides the pixel width by the
  /// horizontal dpi and compares the result with it: 300 px at 96 dpi is about 3.1 in, which is
  /// over the limit, so the code is regenerated at a smaller scale.
  /// </summary>
  private const double FiftyMillimetersInInch = 2.15;

  private readonly IEsirInvoiceItemRepository invoiceItemsRepository;
  private readonly IEsirInvoiceRepository invoiceRepository;
  private readonly IEsirInvoiceResponseRepository invoiceResponseRepository;
  private readonly IEsirSettingsRepository esirSettingsRepository;
  private readonly ILocalizationService localizationService;
  private readonly INotificationService notificationService;
  private readonly IProductRepository productRepository;
  /// <summary>
  /// Per-print state set by PrintAsync and read by the PrintPage handler and its helpers, which
  /// take no parameters for it.
  /// </summary>
  private CancellationToken ctoken;
  private Invoice invoice;
  private InvoiceResponse invoiceResponse;
  /// <summary>
  /// Marks a non-fiscal receipt. It is the fallback end marker when no line contains "КРАЈ", and
  /// any line containing it is redrawn between equals signs in the large font.
  /// </summary>
  private const string NOT_FISCAL_INVOICE_MARKER = "ОВО НИЈЕ ФИСКАЛНИ РАЧУН";
  private bool isDemoPfr;
  private Settings settings;
  /// <summary>
  /// Set from settings on each print. Narrow means the 58 mm paper width, which switches to smaller
  /// fonts, a zero left margin and the scaled QR code.
  /// </summary>
  private bool isNarowPaperPrinter;

  public PrintingService(
    INotificationService notificationService,
    ILocalizationService localizationService,
    IEsirInvoiceItemRepository invoiceItemsRepository,
    IEsirInvoiceRepository invoiceRepository,
    IEsirInvoiceResponseRepository invoiceResponseRepository,
    IEsirSettingsRepository esirSettingsRepository,
    IProductRepository productRepository)
  {
    this.notificationService = notificationService;
    this.localizationService = localizationService;
    this.invoiceItemsRepository = invoiceItemsRepository;
    this.invoiceRepository = invoiceRepository;
    this.invoiceResponseRepository = invoiceResponseRepository;
    this.esirSettingsRepository = esirSettingsRepository;
    this.productRepository = productRepository;
  }

  /// <summary>
  /// Only Windows is supported, since System.Drawing printing is used. A missing invoice or missing
  /// settings throws before anything reaches the printer. An empty PrinterPOS leaves the system
  /// default printer in place.
  /// </summary>
  public async Task PrintAsync(InvoiceResponse response, CancellationToken cancellationToken)
  {
    if (!OperatingSystem.IsWindows())
    {
      throw new NotImplementedException("Printing is implemented only on windows for now");
    }

    this.invoiceResponse = response;
    // The invoice is looked up by response id and tenant partition key; a null result throws
    // InvalidOperationException.
    this.invoice = await this.invoiceRepository.GetByResponseIdAsync(response.Id, response.PartitionKey, cancellationToken)
      ?? throw new InvalidOperationException("No invoice found for response id:" + response.Id);
    this.ctoken = cancellationToken;
    this.settings = await this.esirSettingsRepository.GetDefaultAsync(response.PartitionKey, cancellationToken);
    if (this.settings == null)
    {
      throw new InvalidOperationException("No settings found for tenant:" + response.PartitionKey);
    }

    this.isDemoPfr = this.settings.PfrTestMode;
    this.isNarowPaperPrinter = this.settings.PaperWidth == PredefinedPaperWidth.NARROW_58MM;
    PrintDocument pd = new PrintDocument();
    if (!string.IsNullOrWhiteSpace(this.settings.PrinterPOS))
    {
      pd.PrinterSettings.PrinterName = this.settings.PrinterPOS;
    }

    // The handler reads invoice, invoiceResponse, settings and both flags, so all of them must be
    // set above before Print raises PrintPage.
    pd.PrintPage += this.pd_PrintPage;
    // Print runs synchronously and raises PrintPage from inside this call, so the receipt is laid
    // out before the notification below.
    pd.Print();
    Trace.WriteLine($"({DateTime.UtcNow}) [PrintingService]::PrintAsync -> show notification");
    // The notification task is started but not awaited.
    this.notificationService.NotifyAsync(this.localizationService.GetLocalizedText("NOTIFICATION_PRINTING_TITLE"), string.Format(this.localizationService.GetLocalizedText("NOTIFICATION_PRINTING_MESSAGE"), response.InvoiceNumber), PredefinedNotificationType.SUCCES);
    await Task.CompletedTask;
  }

  /// <summary>
  /// Builds an HTML page from the response journal in a monospace font. Spaces become &amp;nbsp;
  /// and CRLF breaks become &lt;br /&gt; so the column layout survives, and the stored
  /// VerificationQRCode string is embedded as a base64 GIF data URI. The file is named after the
  /// invoice number under the local application data folder. No directory is created here, so a
  /// missing folder makes the write throw. The method returns the file path.
  /// </summary>
  public async Task<string> GetReceiptUrlAsync(InvoiceResponse response, CancellationToken cancellationToken)
  {
    this.ctoken = cancellationToken;
    StringBuilder receipt = new StringBuilder();
    receipt.AppendLine("<html><body style='font-family: monospace;'><p>");
    receipt.AppendLine(response.Journal.Replace(" ", "&nbsp;").Replace("\r\n", "<br />"));
    receipt.AppendLine("</p>");
    receipt.AppendLine($"<img style='width:100%' src=\"data:image/gif;base64,{response.VerificationQRCode}\">");
    receipt.AppendLine("</body></html>");
    string localFilePath = Path.Combine(
      Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
      "esir",
      "receipts",
      response.InvoiceNumber + ".html");
    await File.WriteAllLinesAsync(localFilePath, new List<string>()
    {
      receipt.ToString()
    }, cancellationToken);
    return localFilePath;
  }

  /// <summary>
  /// Lays out the whole receipt in one PrintPage call. The top message is inserted first, so header
  /// centering covers its lines too. The fix-up helpers run before the end index is searched
  /// because they insert lines ahead of it. The bottom message is appended last, so it lands after
  /// the QR code.
  /// </summary>
  private void pd_PrintPage(object sender, PrintPageEventArgs ev)
  {
    if (!OperatingSystem.IsWindows())
    {
      throw new NotSupportedException("Printing is supported only on windows");
    }

    // Consolas is monospaced, so the padded columns built by the helpers line up. Narrow paper
    // lowers the sizes from 8, 12 and 16 to 6, 8 and 12.
    Font printFont = new Font("Consolas", 8f);
    Font largeFont = new Font("Consolas", 12f);
    Font watermarkFont = new Font("Consolas", 16f);
    if (this.isNarowPaperPrinter)
    {
      printFont.Dispose();
      largeFont.Dispose();
      watermarkFont.Dispose();
      printFont = new Font("Consolas", 6f);
      largeFont = new Font("Consolas", 8f);
      watermarkFont = new Font("Consolas", 12f);
    }

    int leftMargin = this.isNarowPaperPrinter ? 0 : 16;
    int topMargin = 24;
    if (this.invoiceResponse == null)
    {
      throw new NeverShouldHappenException();
    }

    if (ev.Graphics == null)
    {
      throw new NeverShouldHappenException();
    }

    if (string.IsNullOrWhiteSpace(invoice?.PfrNumber))
    {
      throw new InvalidOperationException();
    }

    // Journal lines are split on CRLF only; a bare LF stays inside its line.
    List<string> lines = this.invoiceResponse.Journal.Split("\r\n").ToList();
    if (this.settings == null)
    {
      throw new NeverShouldHappenException();
    }

    List<string> topLines = new List<string>();
    if (!string.IsNullOrWhiteSpace(this.settings.MessageTop))
    {
      // The top message lines plus one blank separator go in front of the journal.
      topLines = this.settings.MessageTop.Split("\r\n").ToList();
      topLines.Add("");
      lines.InsertRange(0, topLines);
    }

    FixHeaderAlignments(lines);
    Task.Run(() => FixAdvancePaymentInvoicePaymentLinesAsync(lines)).GetAwaiter().GetResult();
    Task.Run(() => AppendAdvancePaymentItemLinesAsync(lines)).GetAwaiter().GetResult();
    FixMissingChangeLine(lines);
    FixBuyerId(lines);
    List<string> bottomLines = new List<string>();
    if (!string.IsNullOrWhiteSpace(this.settings.MessageBottom))
    {
      bottomLines.Add("");
      bottomLines.AddRange(this.settings.MessageBottom.Split("\r\n").ToList());
      lines.AddRange(bottomLines);
    }

    // Heights are in the page's units. linesPerPage is measured in normal lines, and the inner
    // loop compares it with the count of drawn lines of either size.
    float normalFontHeight = printFont.GetHeight(ev.Graphics);
    float largeFontHeight = largeFont.GetHeight(ev.Graphics);
    float linesPerPage = (float) ev.MarginBounds.Height / normalFontHeight;
    int currentLineIdx = 0;
    // The body ends at the first line containing "КРАЈ" or, failing that, the last line holding
    // the non-fiscal marker. Lines from endLineIndex - 1 onward are drawn after the QR code. If
    // neither marker is found, the handler throws.
    int endLineIndex = lines.FindIndex(p => p.Contains("КРАЈ", StringComparison.InvariantCultureIgnoreCase));
    if (endLineIndex == -1)endLineIndex = lines.FindLastIndex(p => p.Contains(NOT_FISCAL_INVOICE_MARKER, StringComparison.InvariantCultureIgnoreCase));
    if (endLineIndex == -1)
    {
      throw new NeverShouldHappenException();
    }

    StringFormat centerStringFormat = new StringFormat();
    centerStringFormat.LineAlignment = StringAlignment.Center;
    centerStringFormat.Alignment = StringAlignment.Center;
    StringFormat lineStringFormat = new StringFormat();

    int countNormalLines = 0;
    int countLargeLines = 0;
    ev.HasMorePages = currentLineIdx < endLineIndex;
    float yPos;

    // Each outer pass restarts both counters, so yPos starts again at topMargin. The loop exits
    // only when HasMorePages is false and nothing sets it afterwards, so the handler always leaves
    // it false and PrintDocument raises PrintPage once.
    while (ev.HasMorePages)
    {
      countNormalLines = 0;
      countLargeLines = 0;
      while (countNormalLines + countLargeLines < linesPerPage && currentLineIdx < endLineIndex)
      {
        string line = lines[currentLineIdx];
        yPos = topMargin + countNormalLines * normalFontHeight + countLargeLines * largeFontHeight;
        // Marker lines lose their own equals signs and get one pair around the trimmed text, so
        // "== X ==" becomes "= X = ", drawn in the large font.
        if (line.Contains(NOT_FISCAL_INVOICE_MARKER, StringComparison.InvariantCultureIgnoreCase))
        {
          line = line.Replace("=", "").Trim();
          line = "= " + line + " = ";
          ev.Graphics.DrawString(line, largeFont, Brushes.Black, (float) leftMargin, yPos, lineStringFormat);
          countLargeLines++;
        }
        else
        {
          ev.Graphics.DrawString(line, printFont, Brushes.Black, (float) leftMargin, yPos, lineStringFormat);
          countNormalLines++;
        }

        currentLineIdx++;
      }

      ev.HasMorePages = currentLineIdx < endLineIndex - 1;
    }

    // Adds one normal line of gap above the QR code.
    countNormalLines++;
    yPos = topMargin + countNormalLines * normalFontHeight + countLargeLines * largeFontHeight;
    int qrCodeHeight;
    if (this.isNarowPaperPrinter)
    {
      qrCodeHeight = PrintQrCode58mm(ev, yPos);
    }
    else
    {
      qrCodeHeight = PrintQrCode(ev, yPos);
    }

    // The QR helpers return the image's vertical resolution, for example 96. With a normal line
    // height of 12 that gives 8 lines, and 5 plus 1 more are added for spacing under the code.
    int additionalLines = (int)Math.Round(qrCodeHeight / normalFontHeight, 0);
    countNormalLines += additionalLines + 5;
    countNormalLines++;
    // The block is inserted at endLineIndex - 1, where the tail loop starts, so the signature
    // block prints right under the QR code.
    AppendBuyerSignatureLineIfNeeded(lines, endLineIndex - 1);
    for (int i = endLineIndex - 1; i < lines.Count; ++i)
    {
      string line = lines[i];
      yPos = topMargin + countNormalLines * normalFontHeight + countLargeLines * largeFontHeight;
      if (line.Contains(NOT_FISCAL_INVOICE_MARKER, StringComparison.InvariantCultureIgnoreCase))
      {
        line = line.Replace("=", "").Trim();
        line = "= " + line + " = ";
        ev.Graphics.DrawString(line, largeFont, Brushes.Black, (float) leftMargin, yPos, lineStringFormat);
        countLargeLines++;
      }
      else
      {
        ev.Graphics.DrawString(line, printFont, Brushes.Black, (float) leftMargin, yPos, lineStringFormat);
        countNormalLines++;
      }

      currentLineIdx++;
    }

    // Demo mode draws a gray watermark in a coordinate system rotated 45 degrees, then rotates
    // back so nothing drawn later is tilted.
    if (this.isDemoPfr)
    {
      ev.Graphics.RotateTransform(45.0f);
      ev.Graphics.DrawString("VELVETRO DEMO PFR ", watermarkFont, Brushes.Gray, new PointF(120f, 48f));
      ev.Graphics.RotateTransform(-45.0f);
    }

    lineStringFormat.Dispose();
    centerStringFormat.Dispose();
    printFont.Dispose();
    largeFont.Dispose();
    watermarkFont.Dispose();
  }

  /// <summary>
  /// Only refunds, meaning a NORMAL invoice type with a REFUND transaction, get the block. It adds
  /// two blank entries, the buyer signature line and two more blanks, all inserted at index, so
  /// later lines shift down by five. Other invoices leave the list unchanged and return 0.
  /// </summary>
  private int AppendBuyerSignatureLineIfNeeded(IList<string> lines, int index)
  {
    if (invoice == null)
    {
      throw new NeverShouldHappenException();
    }

    if (invoice.EsirInvoiceType != PredefinedEsirInvoiceType.NORMAL || invoice.TransactionType != PredefinedTransactionType.REFUND)
    {
      return 0;
    }
    else
    {
      lines.Insert(index, "\n");
      lines.Insert(index + 1, "\n");
      lines.Insert(index + 2, "Потпис купца: _______________________\n");
      lines.Insert(index + 3, "\n");
      lines.Insert(index + 4, "\n");
      return 3;
    }
  }

  /// <summary>
  /// Runs only for responses whose counter extension is "АП" or "АР", and only when the invoice has
  /// items. It appends a heading, a 40-character rule, one row per item whose product is found, and
  /// a total. The unit price is UnitPrice minus UnitDiscount: 100 and 10 with quantity 2 give 90
  /// and add 180 to the total. Items whose product is not found are skipped and not counted. These
  /// lines are appended after the end marker, so they print after the QR code.
  /// </summary>
  private async Task AppendAdvancePaymentItemLinesAsync(List<string> lines)
  {
    if (invoiceResponse == null)
    {
      throw new NeverShouldHappenException();
    }

    string counterExtension = this.invoiceResponse.InvoiceCounterExtension;
    if (!(counterExtension == "АП") && !(counterExtension == "АР"))
      return;
    IList<InvoiceItem> invoiceItems = await this.invoiceItemsRepository.GetAllAsync(this.invoiceResponse.InvoiceId, this.invoiceResponse.PartitionKey, this.ctoken);
    if (!invoiceItems.Any())
      return;
    lines.Add("Артикли - предмет авансног плаћања\n\n");
    lines.Add(new string('=', 40));
    lines.Add("\n");
    decimal totalAmount = new decimal();
    foreach (InvoiceItem invoiceItem in invoiceItems)
    {
      Velvetro.Mercury.Products.Product product = await this.productRepository.GetAsync(invoiceItem.ProductId, invoiceItem.PartitionKey, this.ctoken);
      if (product != null)
      {
        decimal price = invoiceItem.UnitPrice - invoiceItem.UnitDiscount;
        totalAmount += price * invoiceItem.Quantity;
        // The name is padded left to 22 characters, the quantity right-aligned in 5 and the price
        // in 10, so the star, the spaces and the fields make 1+22+1+5+1+10 = 40 characters,
        // matching the rule.
        lines.Add($"*{product.Name,-22} {invoiceItem.Quantity,5:0.00} {price,10:0.00}\n");
      }
    }
    lines.Add(new string('=', 40));
    lines.Add($"{ "УКУПНО",-30}{totalAmount,10:0.00}\n");
  }

  /// <summary>
  /// Adds the buyer id only when no "ИД Купца" line exists, the invoice has a BuyerId and its
  /// ChangeAmount is not zero. The row goes just above the first line containing "Касир". If there
  /// is no such line, FindIndex gives -1 and Insert throws ArgumentOutOfRangeException.
  /// </summary>
  private void FixBuyerId(List<string> lines)
  {
    if (lines.FindIndex(p => p.Contains("ИД Купца", StringComparison.InvariantCultureIgnoreCase)) > -1)
      return;
    if (invoice == null)
    {
      throw new NeverShouldHappenException();
    }
    if (string.IsNullOrWhiteSpace(invoice?.BuyerId))
      return;
    if (invoice.ChangeAmount == Decimal.Zero)
      return;
    int cashierLineIndex = lines.FindIndex(p => p.Contains("Касир"));
    lines.Insert(cashierLineIndex, $"{"ИД Купца",-20}{invoice.BuyerId,20}");
  }

  /// <summary>
  /// Adds a change row when no "Повраћај" line exists and ChangeAmount is not zero. It is inserted
  /// before the line that precedes the first "Ознака" line. The label is padded to 30 and the
  /// amount right-aligned in 10, so 5.5 prints as "5.50" ending at column 40. With no "Ознака" line
  /// the index is -2 and Insert throws.
  /// </summary>
  private void FixMissingChangeLine(List<string> lines)
  {
    if (lines.FindIndex(p => p.Contains("Повраћај")) > -1)
      return;
    if (invoice == null)
    {
      throw new NeverShouldHappenException();
    }
    if (invoice.ChangeAmount == Decimal.Zero)
      return;
    int taxLabelLineIndex = lines.FindIndex(p => p.Contains("Ознака"));
    lines.Insert(taxLabelLineIndex - 1, $"{"Повраћај",-30}{invoice.ChangeAmount,10:0.00}");
  }

  /// <summary>
  /// Handles a sale that closes an advance. It runs only for a sales invoice by type or by
  /// transaction, with a ReferentDocumentNumber whose response has counter extension "АР", and only
  /// when no "Уплаћено авансом" line exists yet. It inserts the advance total and the sum of its
  /// tax items below the total line, and a zero remaining row above the tariff section. It then
  /// appends the number and SDC time of the response named by RefundingDocumentNumber. Missing
  /// responses, numbers or anchor lines throw NeverShouldHappenException. Lookups here use
  /// AppContext.Current.CancellationToken rather than ctoken.
  /// </summary>
  private async Task FixAdvancePaymentInvoicePaymentLinesAsync(List<string> lines)
  {
    if (lines.FindIndex(p => p.Contains("Уплаћено авансом")) > -1)
      return;
    if (invoice == null)
    {
      throw new NeverShouldHappenException();
    }

    bool isSalesInvoice = (invoice.EsirInvoiceType == PredefinedEsirInvoiceType.NORMAL ||
                          invoice.TransactionType == PredefinedTransactionType.SALE);
    if (!isSalesInvoice)
      return;
    if (string.IsNullOrWhiteSpace(invoice.ReferentDocumentNumber))
      return;
    InvoiceResponse advanceRefundInvoiceResponse = await this.invoiceResponseRepository.GetAsync(this.invoice.ReferentDocumentNumber, this.invoice.PartitionKey, AppContext.Current.CancellationToken);
    if (advanceRefundInvoiceResponse == null)
    {
      throw new NeverShouldHappenException("No invoice found for number:" + invoice.ReferentDocumentNumber);
    }

    if (string.IsNullOrWhiteSpace(advanceRefundInvoiceResponse.InvoiceNumber))
    {
      throw new NeverShouldHappenException("No invoice number for response id:" + advanceRefundInvoiceResponse.Id);
    }

    bool advanceRefund = advanceRefundInvoiceResponse.InvoiceCounterExtension == "АР";
    if (!advanceRefund)
      return;
    int totalLine = lines.FindIndex(p => p.Contains("Укупан износ"));
    if (totalLine == -1)
    {
      throw new NeverShouldHappenException("Can't find total amount line");
    }

    lines.Insert(totalLine + 1, $"{"Уплаћено авансом",-30}{advanceRefundInvoiceResponse.TotalAmount,10:0.00}");
    lines.Insert(totalLine + 2, $"{"ПДВ на аванс",-30}{advanceRefundInvoiceResponse.TaxItems.Sum(p => p.Amount),10:0.00}");
    // This is searched after the two inserts above, so the index already accounts for them.
    int tarifsSectionLine = lines.FindIndex(p => p.Contains("Ознака"));
    if (tarifsSectionLine == -1)
    {
      throw new NeverShouldHappenException("Can't find total amount line");
    }

    lines.Insert(tarifsSectionLine - 1, $"{"Преостало за плаћање ",-30}{0,10:0.00}");
    if (string.IsNullOrWhiteSpace(invoice.RefundingDocumentNumber))
    {
      throw new NeverShouldHappenException("No refunding document number for invoice id:" + invoice.Id);
    }

    InvoiceResponse lastAdvancePaymentResponse = await this.invoiceResponseRepository.GetAsync(this.invoice.RefundingDocumentNumber, this.invoice.PartitionKey, AppContext.Current.CancellationToken);
    if (lastAdvancePaymentResponse == null)
    {
      throw new NeverShouldHappenException("No invoice found for number:" + invoice.RefundingDocumentNumber);
    }

    lines.Add("Последњи авансни рачун\n");
    lines.Add($"{lastAdvancePaymentResponse.InvoiceNumber}\n");
    lines.Add($"{lastAdvancePaymentResponse.SdcDateTime.ToIsoDateTimeUtc()}");
  }

  /// <summary>
  /// Passes each of the first six lines that lacks a colon through Center(40); lines with a colon
  /// stay as they are. A list with fewer than six lines makes the indexer throw.
  /// </summary>
  private static void FixHeaderAlignments(IList<string> lines)
  {
    for (int i = 0; i < 6; ++i)
    {
      if (!lines[i].Contains(":"))
        lines[i] = lines[i].Center(40);
    }
  }

  /// <summary>
  /// Encodes the text at the given error-correction level and wraps the PNG bytes in a new stream,
  /// which the caller disposes.
  /// </summary>
  private MemoryStream GenerateQrCode(string url, int scale, QrCode.Ecc ecc)
  {
    QrCode qrCode = QrCode.EncodeText(url, ecc);
    byte[] qrCodeAsPngByteArr = qrCode.ToPng(scale, 0);
    return new MemoryStream(qrCodeAsPngByteArr);
  }

  /// <summary>
  /// Tries scale 3 first and falls back to scale 2 when the printed width exceeds
  /// FiftyMillimetersInInch. The code is drawn at x = 32 whatever the page margin. The return
  /// value, VerticalResolution / Height * Height, is the image's vertical dpi, which pd_PrintPage
  /// converts into a line count.
  /// </summary>
  private int PrintQrCode(PrintPageEventArgs ev, float yPos)
  {
    if (this.invoiceResponse == null)
    {
      throw new InvalidOperationException();
    }

    if (!OperatingSystem.IsWindows())
    {
      throw new NotSupportedException("Printing is supported only on windows");
    }

    if (ev.Graphics == null)
    {
      throw new InvalidOperationException();
    }

    MemoryStream ms = GenerateQrCode(this.invoiceResponse.VerificationUrl, 3, QrCode.Ecc.Low);
    Image qrCodeImage = Image.FromStream(ms);
    float width = (float)qrCodeImage.Width / qrCodeImage.HorizontalResolution;
    if (width > FiftyMillimetersInInch)
    {
      qrCodeImage.Dispose();
      ms.Dispose();
      ms = GenerateQrCode(this.invoiceResponse.VerificationUrl, 2, QrCode.Ecc.Low);
      qrCodeImage = Image.FromStream(ms);
    }

    int leftMargin = 32;
    ev.Graphics.DrawImage(qrCodeImage, new Point(leftMargin, Convert.ToInt32(yPos)));

    float ratio = qrCodeImage.VerticalResolution / qrCodeImage.Height;
    int additionalLines = Convert.ToInt32(qrCodeImage.Height * ratio);
    ms.Dispose();
    qrCodeImage.Dispose();
    return additionalLines;
  }

  /// <summary>
  /// Narrow-paper variant that always uses scale 3, shrinks the image to 90% while keeping its
  /// aspect ratio, and draws it at x = 0. A 300 px square becomes 270 by 270 (300 * 270 / 300). As
  /// in PrintQrCode, the return value comes from the unscaled image.
  /// </summary>
  private int PrintQrCode58mm(PrintPageEventArgs ev, float yPos)
  {
    if (this.invoiceResponse == null)
    {
      throw new InvalidOperationException();
    }

    if (!OperatingSystem.IsWindows())
    {
      throw new NotSupportedException("Printing is supported only on windows");
    }

    if (ev.Graphics == null)
    {
      throw new InvalidOperationException();
    }

    MemoryStream ms = GenerateQrCode(this.invoiceResponse.VerificationUrl, 3, QrCode.Ecc.Low);
    Image qrCodeImage = Image.FromStream(ms);
    decimal qrCodeWidth = Math.Round((decimal)qrCodeImage.Width * 0.9m, 0);
    decimal qrCodeHeight = Math.Round((decimal)qrCodeImage.Height * qrCodeWidth / qrCodeImage.Width, 0);
    Bitmap resized = PrintingService.ResizeImage(qrCodeImage, (int)qrCodeWidth, (int)qrCodeHeight);
    ev.Graphics.DrawImage(resized, new Point(0, Convert.ToInt32(yPos)));
    resized.Dispose();

    float ratio = qrCodeImage.VerticalResolution / qrCodeImage.Height;
    int additionalLines = Convert.ToInt32(qrCodeImage.Height * ratio);
    ms.Dispose();
    qrCodeImage.Dispose();
    return additionalLines;
  }

  /// <summary>
  /// Returns a new bitmap that the caller owns, drawn with high-quality bicubic sampling. Copying
  /// the source resolution keeps the physical size used by DrawImage in line with the pixel size.
  /// SourceCopy overwrites pixels instead of blending them, and TileFlipXY mirrors edge pixels
  /// during sampling so the border does not fade.
  /// </summary>
  public static Bitmap ResizeImage(Image image, int width, int height)
  {
    if (!OperatingSystem.IsWindows())
    {
      throw new NotSupportedException("Printing is supported only on windows");
    }

    Rectangle destRect = new Rectangle(0, 0, width, height);
    Bitmap destImage = new Bitmap(width, height);
    destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);
    using (Graphics graphics = Graphics.FromImage(destImage))
    {
      graphics.CompositingMode = CompositingMode.SourceCopy;
      graphics.CompositingQuality = CompositingQuality.HighQuality;
      graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
      graphics.SmoothingMode = SmoothingMode.HighQuality;
      graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
      using (ImageAttributes imageAttributes = new ImageAttributes())
      {
        imageAttributes.SetWrapMode(WrapMode.TileFlipXY);
        graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
        return destImage;
      }
    }
  }
}

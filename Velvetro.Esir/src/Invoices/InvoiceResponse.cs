/*
 * Holds what a signing device returns for one invoice: its counters, invoice number, verification
 * link, QR image, signature, journal and printout data, plus the tax items it computed. It is a
 * partitioned entity tied to an invoice by InvoiceId and to a business unit by BusinessUnitId. Tax
 * items live in an ObservableCollection for binding. TaxItemsJson turns that collection into a
 * JSON string and back, and that string is the mapped form, since TaxItems is NotMapped. Clone and
 * Equals cover every property, with tax items compared in order.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Newtonsoft.Json;

using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Validation;

namespace Velvetro.Esir.Invoices;

/// <summary>
/// Every string property starts as null and every number at zero. The Required attributes make
/// RequestedBy, SignedBy, InvoiceCounter and InvoiceCounterExtension the only strings that
/// validation insists on.
/// </summary>
public class InvoiceResponse : PartitionedEntity<InvoiceResponse>
{
    /// <summary>
    /// ForeignKey names the navigation "Invoice" that this key fills when the entity is mapped.
    /// </summary>
    private Guid invoiceId;
    /// <summary>
    ///     Related invoice.
    /// </summary>
    [IsPositive]
    [ForeignKey(nameof(Invoice))]
    public Guid InvoiceId
    {
        get => invoiceId;
        set => SetProperty(ref invoiceId, value);
    }

    /// <summary>
    /// Nullable, so a response can exist with no document. Equals treats null and any Guid as
    /// different, and two nulls as equal.
    /// </summary>
    private Guid? documentId;
    /// <summary>
    ///     Related document.
    /// </summary>
    public Guid? DocumentId
    {
        get => documentId;
        set => SetProperty(ref documentId, value);
    }

    /// <summary>
    /// Required with AllowEmptyStrings false makes validation reject null, "" and whitespace-only
    /// text such as "  ". The same rule applies to SignedBy and InvoiceCounter.
    /// </summary>
    private string requestedBy = null;
    /// <summary>
    ///     Requester is POS system that is creating the invoice. Format
    ///     is "CUSTOMER_ID|SYSTEM_CODE|PROGRAM_CODE"
    /// </summary>
    [Required(AllowEmptyStrings = false)]
    public string RequestedBy
    {
        get => requestedBy;
        set => SetProperty(ref requestedBy, value);
    }

    private string signedBy = null;
    /// <summary>
    ///     Signer is SDC that is signing the invoice. Format is
    ///     "CUSTOMER_ID|SDC_ID" or STRING (11) in format SDC_ID.
    /// </summary>
    [Required(AllowEmptyStrings = false)]
    public string SignedBy
    {
        get => signedBy;
        set => SetProperty(ref signedBy, value);
    }

    /// <summary>
    /// Holds DateTime.MinValue until set. Equals compares with ==, which checks ticks only, so the
    /// same clock time with Local and Utc kinds counts as equal.
    /// </summary>
    private DateTime sdcDateTime;
    /// <summary>
    ///     Date and time when invoice was first processed by SDC. Date
    ///     and time is represented in ISO format "yyyy-MM-ddTHH:mm:ss.
    ///     fffz"
    /// </summary>
    public DateTime SdcDateTime
    {
        get => sdcDateTime;
        set => SetProperty(ref sdcDateTime, value);
    }

    /// <summary>
    /// Stored and compared as text, so "12/345" and "12/0345" are different counters even though
    /// their numbers agree.
    /// </summary>
    private string invoiceCounter = null;
    /// <summary>
    ///     Device internal counter for finalized invoices in format N/NNNN.
    ///     Fields N are positive digits. Counter must comply the device's
    ///     according to defined business rule. Counter represents the
    ///     device's internal number.
    /// </summary>
    [Required(AllowEmptyStrings = false)]
    public string InvoiceCounter
    {
        get => invoiceCounter;
        set => SetProperty(ref invoiceCounter, value);
    }

    /// <summary>
    /// StringLength(2) caps the length at two and the Required rule forbids only null. Validation
    /// therefore accepts values such as "", "B" or "AB" and rejects null and "ABC".
    /// </summary>
    private string invoiceCounterExtension = null;
    /// <summary>
    ///     Device counter overflow external counter. Counter represents
    ///     how many times device internal counter was overflown during
    ///     the calendar year. CounterExtension is enumerated by
    ///     alphabetical notation, for example for second overflow set
    ///     "B".  In case this is first overflow reset the device's
    ///     counter and set property CounterExtension to "". STRING: 2
    /// </summary>
    [Required(AllowEmptyStrings = true)]
    [StringLength(2)]
    public string InvoiceCounterExtension
    {
        get => invoiceCounterExtension;
        set => SetProperty(ref invoiceCounterExtension, value);
    }

    /// <summary>
    /// Not marked Required, so it may stay null. Equals compares it with ordinal, case-sensitive
    /// string equality, like every string here.
    /// </summary>
    private string invoiceNumber = null;
    /// <summary>
    ///     Invoice number (IIC + "|" + DateTime). InvoiceNumber is
    ///     created by concatenating IIC invoice identification code and
    ///     SdcDateTime. DateTime is represented in ISO format
    ///     "yyyy-MM-ddTHH:mm:ss.fffz". Example: "O04788
    ///     D9D034B6C24C4C9B88B1765C7F2A3608|2019-11-12T12:43:35.772+01:00"
    /// </summary>
    /// <example>O04788 D9D034B6C24C4C9B88B1765C7F2A3608</example>
    public string InvoiceNumber
    {
        get => invoiceNumber;
        set => SetProperty(ref invoiceNumber, value);
    }

    /// <summary>
    /// Only stored: no code in this class builds, parses or validates the link.
    /// </summary>
    private string verificationUrl;
    /// <summary>
    ///     Invoice printout link to verify generated invoice in COTAX
    ///     portal (contains invoice number and confirmation signature)
    ///     URL. URL is composed by concatenating constant URL, invoice
    ///     number and invoice confirmation signature: URL = CONSTANT_URL
    ///     + INVOICE_NUMBER + KEY + CONFIRMATION_SIGNATURE.  Example for
    ///     verification of e-invoicigin in production: "https://
    ///     www.tax.gov.me/rs/O04788
    ///     D9D034B6C24C4C9B88B1765C7F2A3608|2019-11-12T12:43:35.772+01:00
    ///     key=D197EA30AEC39CE590D3CCABB94A0F10755A11809BB907BA45F53CC24B
    ///     AB358D989C65F3E211545B97A40DF34314148575C06BA2898ED2462C56AC4C
    ///     83608DC9AB7BFE3A7FA213961E7F0530D871A2492B3D8DF439C725576BBACF
    ///     5D94B25F3FCFD8BBA6078ED35BE6E2237DD728DFE75FD2DBA2DBEA5CBD8099E
    ///     114C18A86012C84CDE19EAF19926408A919CAF65644BB72D804D1559C976D5
    ///     5BC53007ABF45E80046B5E49CE2E13C7F6416A78DB86E42A60F1E859005CC4
    ///     C19F4B2F5CB0A4D327AEBD3029B8B2E139F896B7C4D2FA3569BABDEC8EAE103
    ///     F1FA96A7D3393E42F35D1C2BBBFE9CD8A98D7A1F98782F5A16EBEEC0005C06E
    ///     3CE87B83720334776D3045B95EC8D09F35500C66EACED93201B4FE5ED679A7
    ///     84018045E7DAC45544D8DE0BC9202BB929100A2CE205E41644447C3FEA463
    ///     054DFC01AE2329E437AA3A8338051A1C8C18A60B7C5143A4C53CDC0F8566AE
    ///     00F1FC2AC4D28F45AF9012DAC1B3DB707674B88062E4F14A6EE4399731ABDF5
    ///     E6289A08FB4DCAFB831B7FD1A06FA8E4D3A7CF1DA23FE61FF3A3765D6EF59BD
    ///     9”
    /// </summary>
    /// <example>
    ///     https://www.tax.gov.me/rs/O04788
    ///     D9D034B6C24C4C9B88B1765C7F2A3608|2019-11-12T12:43:35.772+01:00
    ///     key=D197EA30AEC39CE590D3CCABB94A0F10755A11809BB907BA45F53CC24BAB35
    ///     8D989C65F3E211545B97A40DF34314148575C06BA2898ED2462C56AC4C83608DC
    ///     9AB7BFE3A7FA213961E7F0530D871A2492B3D8DF439C725576BBACF5D94B25F3F
    ///     CFD8BBA6078ED35BE6E2237DD728DFE75FD2DBA2DBEA5CBD8099E114C18A86012
    ///     C84CDE19EAF19926408A919CAF65644BB72D804D1559C976D55BC53007ABF45E8
    ///     0046B5E49CE2E13C7F6416A78DB86E42A60F1E859005CC4C19F4B2F5CB0A4D327
    ///     AEBD3029B8B2E139F896B7C4D2FA3569BABDEC8EAE103F1FA96A7D3393E42F35D
    ///     1C2BBBFE9CD8A98D7A1F98782F5A16EBEEC0005C06E3CE87B83720334776D3045
    ///     B95EC8D09F35500C66EACED93201B4FE5ED679A784018045E7DAC45544D8DE0BC
    ///     9202BB929100A2CE205E41644447C3FEA463054DFC01AE2329E437AA3A8338051
    ///     A1C8C18A60B7C5143A4C53CDC0F8566AE00F1FC2AC4D28F45AF9012DAC1B3DB70
    ///     7674B88062E4F14A6EE4399731ABDF5E6289A08FB4DCAFB831B7FD1A06FA8E4D
    ///     3A7CF1DA23FE61FF3A3765D6EF59BD9
    /// </example>
    public string VerificationUrl
    {
        get => verificationUrl;
        set => SetProperty(ref verificationUrl, value);
    }

    /// <summary>
    /// Kept as Base64 text rather than bytes, so it is cloned and compared as an ordinary string.
    /// </summary>
    private string verificationQRCode;
    /// <summary>
    ///     Generated QR code which should be printed on invoice printout.
    ///     Data Matrix code is used for QR code realization and is
    ///     Base64Encoded PNG image.
    /// </summary>
    public string VerificationQRCode
    {
        get => verificationQRCode;
        set => SetProperty(ref verificationQRCode, value);
    }

    /// <summary>
    /// Null until set, and Equals treats null as different from an empty string.
    /// </summary>
    private string journal = null;
    /// <summary>
    ///     Device Journal.
    /// </summary>
    public string Journal
    {
        get => journal;
        set => SetProperty(ref journal, value);
    }

    /// <summary>
    /// TotalCounter, TransactionTypeCounter and TotalAmount are kept as given. This class never
    /// derives one from another or from TaxItems.
    /// </summary>
    private int totalCounter;
    /// <summary>
    ///     Number of transactions on device: all invoices finalized at
    ///     the current day.
    /// </summary>
    public int TotalCounter
    {
        get => totalCounter;
        set => SetProperty(ref totalCounter, value);
    }

    private int transactionTypeCounter;
    /// <summary>
    ///     Number of transactions by type on device: all invoices
    ///     finalized at the current day for type of transaction that is
    ///     finalized.
    /// </summary>
    public int TransactionTypeCounter
    {
        get => transactionTypeCounter;
        set => SetProperty(ref transactionTypeCounter, value);
    }

    private decimal totalAmount;
    /// <summary>
    ///     Total amount calculated on device: all transactions finalized
    ///     at the current day
    /// </summary>
    public decimal TotalAmount
    {
        get => totalAmount;
        set => SetProperty(ref totalAmount, value);
    }

    /// <summary>
    /// Treated as opaque text here: Clone copies it and Equals compares it as a plain string, and
    /// nothing in this class decrypts it.
    /// </summary>
    private string encryptedInternalData;
    /// <summary>
    ///     Encrypted eSDC internal data
    /// </summary>
    public string EncryptedInternalData
    {
        get => encryptedInternalData;
        set => SetProperty(ref encryptedInternalData, value);
    }

    /// <summary>
    ///     Internal storage for complex property
    /// </summary>
    [JsonIgnore]
    public string TaxItemsJson
    {
        // Serializes on every read, so it always matches the current items. An empty list reads as
        // "[]" and a null TaxItems as "null".
        get => JsonConvert.SerializeObject(TaxItems);
        // Rebuilds TaxItems from JSON, then raises a change for TaxItemsJson as well, because the
        // getter's value depends on TaxItems.
        set
        {
            // Null input and the JSON literal "null", which deserializes to null, both give an
            // empty collection, so this setter never leaves TaxItems null. A JSON array of two
            // objects gives two items, and malformed JSON throws from JsonConvert.
            TaxItems = value != null
                           ? JsonConvert.DeserializeObject<ObservableCollection<InvoiceTaxItem>>(value) ?? new ObservableCollection<InvoiceTaxItem>()
                           : new ObservableCollection<InvoiceTaxItem>();

            OnPropertyChanged(nameof(TaxItemsJson));
        }
    }

    /// <summary>
    /// Starts empty rather than null, so the getter, Clone and Equals can use TaxItems on a new
    /// response without a null check.
    /// </summary>
    private ObservableCollection<InvoiceTaxItem> taxItems = new ObservableCollection<InvoiceTaxItem>();

    /// <summary>
    /// NotMapped keeps the collection out of the database mapping, so TaxItemsJson is the form that
    /// is persisted. JSON output is the other way round: it carries TaxItems and skips TaxItemsJson
    /// because of JsonIgnore.
    /// </summary>
    [NotMapped]
    public ObservableCollection<InvoiceTaxItem> TaxItems
    {
        get => taxItems;
        set => SetProperty(ref taxItems, value);
    }

    /// <summary>
    /// Stored as the Base64 text the signer produced. This class neither creates nor verifies it.
    /// </summary>
    private string signature = null;
    /// <summary>
    ///     Digital signature of eSDC which printed QR code with
    ///     certification hash
    ///     http://en.wikipedia.org/wiki/Public_key_fingerprint. Digital
    ///     signature is created using the RSA digital signing method,
    ///     with the SHA-256 hash method and PKCS#1 v1.5 padding scheme.
    ///     For RSA signature, the key must be at least 2048 bits. The
    ///     binary type of produced signature is encoded with Base64
    ///     encoding, and is represented as STRING. Eg. "QR code
    ///     signature = Base64Encode( Sign( DigitalForm(URL),signatureKey
    ///     ) )"
    /// </summary>
    public string Signature
    {
        get => signature;
        set => SetProperty(ref signature, value);
    }

    private string businessName = null;
    /// <summary>
    ///     Invoice printout of device data. Company name
    /// </summary>
    public string BusinessName
    {
        get => businessName;
        set => SetProperty(ref businessName, value);
    }

    private string locationName = null;
    /// <summary>
    ///     Invoice printout of device data. Location name.
    /// </summary>
    public string LocationName
    {
        get => locationName;
        set => SetProperty(ref locationName, value);
    }

    private string address = null;
    /// <summary>
    ///     Invoice printout of device data. Location address.
    /// </summary>
    public string Address
    {
        get => address;
        set => SetProperty(ref address, value);
    }

    private string tin = null;
    /// <summary>
    ///     Invoice printout of device data. Tax identification number
    /// </summary>
    public string Tin
    {
        get => tin;
        set => SetProperty(ref tin, value);
    }

    private string district = null;
    /// <summary>
    ///     Invoice printout of device data. District name.
    /// </summary>
    public string District
    {
        get => district;
        set => SetProperty(ref district, value);
    }

    private string taxGroupRevision = null;
    /// <summary>
    ///     Invoice printout of device data. Revision of tax groups on
    ///     device
    /// </summary>
    public string TaxGroupRevision
    {
        get => taxGroupRevision;
        set => SetProperty(ref taxGroupRevision, value);
    }

    private string mrc = null;
    /// <summary>
    ///     Device identification number
    /// </summary>
    public string Mrc
    {
        get => mrc;
        set => SetProperty(ref mrc, value);
    }

    /// <summary>
    /// Free text with no attributes; it takes part in Clone and Equals like the other strings.
    /// </summary>
    private string messages;
    public string Messages
    {
        get => messages;
        set => SetProperty(ref messages, value);
    }

    /// <summary>
    /// IEsirInvoiceResponseRepository offers a GetAllAsync overload keyed by this value.
    /// </summary>
    private Guid businessUnitId;

    /// <summary>
    ///     Business unit to which the current Invoice is connected.
    /// </summary>
    [IsPositive]
    public Guid BusinessUnitId { get => businessUnitId; set => SetProperty(ref this.businessUnitId, value); }

    #region BindableBase overrides

    /// <summary>
    /// Copies every property into a new response. TaxItems gets a new collection built from
    /// TaxItems.Clone(), so adding or removing items on the copy leaves the original's list
    /// unchanged.
    /// </summary>
    public override object Clone()
    {
        return new InvoiceResponse
               {
                   Address = Address, BusinessName = BusinessName, BusinessUnitId = BusinessUnitId, District = District, DocumentId = DocumentId,
                   EncryptedInternalData = EncryptedInternalData, InvoiceId = InvoiceId, InvoiceCounter = InvoiceCounter,
                   InvoiceCounterExtension = InvoiceCounterExtension, InvoiceNumber = InvoiceNumber, Journal = Journal, LocationName = LocationName,
                   Messages = Messages, Mrc = Mrc, RequestedBy = RequestedBy, SdcDateTime = SdcDateTime, Signature = Signature, SignedBy = SignedBy,
                   TaxGroupRevision = TaxGroupRevision, Tin = Tin, TotalAmount = TotalAmount, TotalCounter = TotalCounter,
                   TransactionTypeCounter = TransactionTypeCounter, VerificationQRCode = VerificationQRCode, VerificationUrl = VerificationUrl,
                   TaxItems = new ObservableCollection<InvoiceTaxItem>(TaxItems.Clone()) }.Apply(this);
    }

    /// <summary>
    /// True only when BaseEqual holds and every property matches. Decimals compare by value, so a
    /// TotalAmount of 5.0 equals 5.00.
    /// </summary>
    public override bool Equals(InvoiceResponse other)
    {
        // SequenceEqual checks tax items pairwise in order, so the same two items in swapped order
        // make the responses unequal. A null TaxItems on either side throws ArgumentNullException.
        return other != null && BaseEqual(other) && Address == other.Address && BusinessName == other.BusinessName &&
               BusinessUnitId == other.BusinessUnitId && District == other.District && DocumentId == other.DocumentId &&
               EncryptedInternalData == other.EncryptedInternalData && InvoiceId == other.InvoiceId && InvoiceCounter == other.InvoiceCounter &&
               InvoiceCounterExtension == other.InvoiceCounterExtension && InvoiceNumber == other.InvoiceNumber && Journal == other.Journal &&
               LocationName == other.LocationName && Messages == other.Messages && Mrc == other.Mrc && RequestedBy == other.RequestedBy &&
               SdcDateTime == other.SdcDateTime && Signature == other.Signature && SignedBy == other.SignedBy &&
               TaxGroupRevision == other.TaxGroupRevision && Tin == other.Tin && TotalAmount == other.TotalAmount &&
               TotalCounter == other.TotalCounter && TransactionTypeCounter == other.TransactionTypeCounter &&
               VerificationQRCode == other.VerificationQRCode && VerificationUrl == other.VerificationUrl &&
               TaxItems.SequenceEqual(other.TaxItems);
    }

    #endregion
}

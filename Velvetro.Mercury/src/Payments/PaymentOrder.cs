using Velvetro.Framework;
using Velvetro.Framework.Documents;
using Velvetro.Framework.Domain.Partitions;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Validation;
using Velvetro.Mercury.Documents;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Velvetro.Mercury.Payments;

public class PaymentOrder : PartitionedEntity<PaymentOrder>, IDocumentDescribable
{
    private DateTime created;
    private Guid documentId;
    private PredefinedDocumentType documentTypeId;
    /// <summary>
    /// The list starts empty, and the setter throws before storing a null, so PaymentTransactions
    /// is never null.
    /// </summary>
    private ObservableCollection<PaymentTransaction> paymentTransactions = new ObservableCollection<PaymentTransaction>();
    private DateTime scheduled;
    private string number = null;

    [Required(AllowEmptyStrings = false)]
    public string Number
    {
        get => number;
        set
        {
            if (number == value) return;
            number = value;
            OnPropertyChanged(nameof(Number));
        }
    }

    [NotEmpty]
    public ObservableCollection<PaymentTransaction> PaymentTransactions
    {
        get => paymentTransactions;
        set
        {
            // The new collection is compared element by element with the default equality
            // comparer. A different instance holding equal transactions in the same order is
            // therefore not stored and raises nothing. A null value throws from SequenceEqual.
            if (paymentTransactions.SequenceEqual(value)) return;
            paymentTransactions = value;
            OnPropertyChanged(nameof(PaymentTransactions));
        }
    }
    public DateTime Created
    {
        get => created;
        set
        {
            if (created == value) return;
            created = value;
            OnPropertyChanged(nameof(Created));
        }
    }
    public DateTime Scheduled
    {
        get => scheduled;
        set
        {
            if (scheduled == value) return;
            scheduled = value;
            OnPropertyChanged(nameof(Scheduled));
        }
    }
    [IsPositive]
    public Guid DocumentId
    {
        get => documentId;
        set
        {
            if (documentId == value) return;
            documentId = value;
            OnPropertyChanged(nameof(DocumentId));
        }
    }
    [IsPositive]
    public PredefinedDocumentType DocumentTypeId
    {
        get => documentTypeId;
        set
        {
            if (documentTypeId == value) return;
            documentTypeId = value;
            OnPropertyChanged(nameof(DocumentTypeId));
        }
    }

    public DocumentDescription ToDocumentDescription()
    {

        // Year, Month and DateUtc all come from Scheduled. Month is 1 to 12, so the byte cast
        // cannot overflow.
        return new DocumentDescription()
        {
            Description = "",
            DocumentNumber = Number,
            Month = (byte)Scheduled.Month,
            DocumentId = DocumentId,
            Year = Scheduled.Year,
            TypeId = DocumentTypeId,
            DateUtc = Scheduled,
            Tags = "uplatnice"
        };
    }

    /// <summary>
    /// PaymentTransactions is rebuilt into a new ObservableCollection, so adding or removing items
    /// on the clone leaves the original's list untouched.
    /// </summary>
    public override object Clone()
    {
        return new PaymentOrder()
        {
            Created = Created,
            DocumentId = DocumentId,
            DocumentTypeId = DocumentTypeId,
            Number = Number,
            PaymentTransactions = new ObservableCollection<PaymentTransaction>(PaymentTransactions.Clone()),
            Scheduled = Scheduled
        }.Apply(this);
    }

    /// <summary>
    /// Transactions must match in the same order; the same items in a different order make the two
    /// orders unequal.
    /// </summary>
    public override bool Equals(PaymentOrder other)
    {
        return other != null &&
               BaseEqual(other) &&
               Created == other.Created &&
               DocumentId == other.DocumentId &&
               DocumentTypeId == other.DocumentTypeId &&
               Number == other.Number &&
               PaymentTransactions.SequenceEqual(other.PaymentTransactions) &&
               Scheduled == other.Scheduled;
    }

    /// <summary>
    /// Builds a single PaymentOrder table of string columns and adds one row for each transaction
    /// that passes the filters. With withPayee true, only transactions with a payee are kept; with
    /// false, only those without one. Calling with both values therefore splits the list into two
    /// disjoint sets.
    /// </summary>
    public DataSet ToReportDataSet(bool withPayee = true)
    {
        var dataSet = new DataSet();
        var paymentOrderTable = new DataTable("PaymentOrder");
        paymentOrderTable.Columns.Add("Amount", typeof(string));
        paymentOrderTable.Columns.Add("CurrencySymboi", typeof(string));
        paymentOrderTable.Columns.Add("PayerAccountNumber", typeof(string));
        paymentOrderTable.Columns.Add("PayerConstantSymbol", typeof(string));
        paymentOrderTable.Columns.Add("PayerName", typeof(string));
        paymentOrderTable.Columns.Add("PayerVariableSymbols", typeof(string));
        paymentOrderTable.Columns.Add("PaymentCode", typeof(string));
        paymentOrderTable.Columns.Add("PaymentReason", typeof(string));
        paymentOrderTable.Columns.Add("ReceiverAccountNumber", typeof(string));
        paymentOrderTable.Columns.Add("ReceiverConstantSymbol", typeof(string));
        paymentOrderTable.Columns.Add("ReceiverName", typeof(string));
        paymentOrderTable.Columns.Add("ReceiverVariableSymbols", typeof(string));
        dataSet.Tables.Add(paymentOrderTable);

        foreach (var paymentTransaction in PaymentTransactions)
        {
            // Zero-amount transactions are skipped in either mode; negative amounts are still
            // written.
            if (paymentTransaction.Amount == 0) continue;

            if (withPayee && paymentTransaction.Payee == null) continue;
            if (!withPayee && paymentTransaction.Payee != null) continue;

            var payeeName = string.Empty;
            var payeeAccountNumber = string.Empty;
            var payeePaymentModel = string.Empty;
            var payeeVariableSymbol = string.Empty;
            // Without a payee, the four receiver columns stay as empty strings.
            if (paymentTransaction.Payee != null)
            {
                payeeAccountNumber = paymentTransaction.Payee.BankAccountNumber;
                payeePaymentModel = paymentTransaction.Payee.PaymentModel;
                payeeName = paymentTransaction.Payee.Name;
                payeeVariableSymbol = paymentTransaction.Payee.VariableSymbol;
            }

            // Rows.Add fills columns by position, so the order of values here must follow the
            // column order above. Payer is read without a null check and must be set. The amount
            // is formatted with two decimals in the sr-Cyrl-CS culture, so 12.5 is written as
            // 12.50 using that culture's decimal separator.
            paymentOrderTable.Rows.Add(
                paymentTransaction.Amount.ToString("0.00", new CultureInfo("sr-Cyrl-CS")),
                (int)paymentTransaction.Currency,
                paymentTransaction.Payer.BankAccountNumber,
                paymentTransaction.Payer.PaymentModel,
                paymentTransaction.Payer.Name,
                paymentTransaction.Payer.VariableSymbol,
                paymentTransaction.Code,
                paymentTransaction.Description,
                payeeAccountNumber,
                payeePaymentModel,
                payeeName,
                payeeVariableSymbol);
        }

        var debugPath = Path.Combine(Path.GetTempPath(), "PaymentOrder-" + Guid.NewGuid().ToString("N"));
        dataSet.WriteXml(debugPath + ".xml");
        dataSet.WriteXmlSchema(debugPath + ".xsd");

        return dataSet;
    }
}

/*
 * Turns payment transactions into a DataSet holding one PaymentOrder table of string columns, with
 * one row per kept transaction, for printing payment slips. The withPayee flag splits the input:
 * true keeps only orders that have a payee, and false keeps only those without one. Zero amounts
 * are always dropped, and the input is enumerated once.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Velvetro.Reporter.Shared.Chronos.Payments;

public static class PaymentDataSetFactory
{
    public static DataSet ToReportDataSet(this IEnumerable<PaymentTransactionInfo> paymentTransactions,
        bool withPayee = true)
    {
        var dataSet = new DataSet();

        var dataTable = new DataTable("PaymentOrder");
        // Rows.Add below fills values by position, so this column order must stay in step with the
        // order of its arguments.
        dataTable.Columns.Add("Amount", typeof(string));
        dataTable.Columns.Add("CurrencySymboi", typeof(string));
        dataTable.Columns.Add("PayerAccountNumber", typeof(string));
        dataTable.Columns.Add("PayerConstantSymbol", typeof(string));
        dataTable.Columns.Add("PayerName", typeof(string));
        dataTable.Columns.Add("PayerVariableSymbols", typeof(string));
        dataTable.Columns.Add("PaymentCode", typeof(string));
        dataTable.Columns.Add("PaymentReason", typeof(string));
        dataTable.Columns.Add("ReceiverAccountNumber", typeof(string));
        dataTable.Columns.Add("ReceiverConstantSymbol", typeof(string));
        dataTable.Columns.Add("ReceiverName", typeof(string));
        dataTable.Columns.Add("ReceiverVariableSymbols", typeof(string));

        dataSet.Tables.Add(dataTable);

        foreach (var paymentTransaction in paymentTransactions)
        {
            // Only an amount of exactly zero is skipped; negative amounts still produce rows.
            if (paymentTransaction.Amount == decimal.Zero)
                continue;
            if (withPayee && paymentTransaction.Payee == null)
                continue;
            if (!withPayee && paymentTransaction.Payee != null)
                continue;

            // Receiver columns default to empty strings, and orders without a payee keep these
            // values.
            var receiverBankAccountNumber = string.Empty;
            var constantSymbol = string.Empty;
            var receiverName = string.Empty;
            var variableSymbol = string.Empty;

            if (paymentTransaction.Payee != null)
            {
                receiverBankAccountNumber = paymentTransaction.Payee.BankAccountNumber;
                // The payee's PaymentModel fills the ReceiverConstantSymbol column, just as the
                // payer's PaymentModel fills PayerConstantSymbol.
                constantSymbol = paymentTransaction.Payee.PaymentModel;
                receiverName = paymentTransaction.Payee.Name;
                variableSymbol = paymentTransaction.Payee.VariableSymbol;
            }

            // Payer must be non-null for every kept order. The amount uses the "0.00" format in
            // the Serbian Cyrillic culture, so 1234.5 becomes "1234,50" with no group separator.
            dataTable.Rows.Add(
                paymentTransaction.Amount.ToString("0.00",
                    CultureInfo.GetCultureInfo("sr-Cyrl-CS")),
                paymentTransaction.CurrencyCode,
                paymentTransaction.Payer.BankAccountNumber,
                paymentTransaction.Payer.PaymentModel,
                paymentTransaction.Payer.Name,
                paymentTransaction.Payer.VariableSymbol,
                paymentTransaction.PaymentCode,
                paymentTransaction.PaymentDescription,
                receiverBankAccountNumber,
                constantSymbol,
                receiverName,
                variableSymbol
            );
        }

        return dataSet;
    }
}

/*
 * Invoice payload for the fiscal processor, with its type, transaction, cashier, buyer, reference
 * document, payments and line items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Framework.Validation;
using Newtonsoft.Json;

namespace Velvetro.Esir.Lpfr
{
   public class PfrInvoice
   {
      public DateTime? DateAndTimeOfIssue { get; set; }
      [IsPositive]
      public PredefinedEsirInvoiceType EsirInvoiceType { get; set; }
      [IsPositive]
      public PredefinedTransactionType TransactionType { get; set; }

      public string Cashier { get; set; }
      public string BuyerId { get; set; }
      public string BuyerCostCenterId { get; set; }
      public string InvoiceNumber { get; set; }
      /// <summary>
      /// At most 50 characters when validated; null passes because StringLength ignores null.
      /// </summary>
      [StringLength(50)]
      public string? ReferentDocumentNumber { get; set; }

      public DateTime? ReferentDocumentDT { get; set; }
      public InvoiceOptions Options { get; set; }

      /// <summary>
      /// Serialized under the singular name payment. Properties without JsonProperty keep their C#
      /// names under default settings.
      /// </summary>
      [JsonProperty("payment")]
      public ObservableCollection<InvoicePayment> Payments { get; set; } = new ObservableCollection<InvoicePayment>();
      public IList<PfrInvoiceItem> Items { get; set; } = new List<PfrInvoiceItem>();




   }
}

/*
 * Fiscalises a promo invoice and prints it. FinishAsync first checks that the context holds a
 * tenant and a fiscal processor host, then adds a zero cash payment and sends the built request to
 * the processor. It stores the response, links it to the invoice and saves both. Next it opens a
 * new current invoice, prints the receipt and returns to the POS screen. A status error from the
 * processor is written to the shared context instead of being thrown, and every other failure
 * propagates.
 */
using Velvetro.Esir;
using Velvetro.Esir.Enums;
using Velvetro.Esir.Invoices;
using Velvetro.Framework.Exceptions;
using Velvetro.Selmero.POS.Data.Pfr;
using Velvetro.Selmero.POS.Enums;
using Velvetro.Selmero.POS.Exceptions;
using Velvetro.Selmero.POS.Services.Printer;

namespace Velvetro.Selmero.POS.Services;

public class QuoteFinishingService : IQuoteFinishingService
{
   private readonly INavigationService navigationService;
   private readonly IPfrDataService pfrDataService;
   private readonly IPrintingService printingService;
   private readonly IInvoiceCreationService invoiceCreationService;
   private readonly IEsirInvoiceRepository invoiceRepository;
   private readonly IEsirInvoiceResponseRepository invoiceResponseRepository;
   private readonly AppContext appContext;
   public QuoteFinishingService(
      INavigationService navigationService,
      IPfrDataService pfrDataService,
      IPrintingService printingService,
      IInvoiceCreationService invoiceCreationService,
      IEsirInvoiceRepository invoiceRepository,
      IEsirInvoiceResponseRepository invoiceResponseRepository )
   {
      appContext = AppContext.Current;
      this.navigationService = navigationService;
      this.pfrDataService = pfrDataService;
      this.printingService = printingService;
      this.invoiceCreationService = invoiceCreationService;
      this.invoiceRepository = invoiceRepository;
      this.invoiceResponseRepository = invoiceResponseRepository;
   }

   public async Task FinishAsync( Invoice invoice, IList<InvoiceItem> items, CancellationToken cancellationToken )
   {
      if (!appContext.TenantId.HasValue)
         throw new InvalidOperationException( "No tenant id value in ctx" );
      
      var pfrHost = appContext.GetPfrHost();
      if ( pfrHost == null )
         throw new InvalidOperationException( "No lpfr host in ctx" );

      // Only PROFORMA invoices are accepted, and any other type throws before the invoice is changed.
      if ( invoice.EsirInvoiceType != PredefinedEsirInvoiceType.PROFORMA )
         throw new NeverShouldHappenException( $"Invalid invoice type:{invoice.EsirInvoiceType} of invoice id:{invoice.Id}" );

      // The zero cash payment must be on the invoice before InvoiceInfo.Create builds the request
      // from it.
      invoice.Payments.Add(
         new InvoicePayment
         {
            Amount = decimal.Zero,
            PaymentType = PredefinedEsirPaymentType.CASH
         } );

      var quote = InvoiceInfo.Create( invoice, items );
      using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource( cancellationToken, appContext.CancellationToken );
      try
      {
         var invoiceResponse = await pfrDataService.CreateInvoiceAsync( quote, pfrHost, appContext.TenantId.Value, linkedCts.Token );
         if ( invoiceResponse == null )
            throw new InvalidOperationException( $"No invoice response received for invoice with id:{invoice.Id}" );

         // The response is stored first so that the invoice saved next can point at it through
         // InvoiceResponseId.
         await invoiceResponseRepository.AddOrUpdateAsync( invoiceResponse, linkedCts.Token );

         invoice.Request = quote.Request;
         invoice.PfrNumber = invoiceResponse.InvoiceNumber;
         invoice.InvoiceResponseId = invoiceResponse.Id;
         await invoiceRepository.AddOrUpdateAsync( invoice, linkedCts.Token );

         // These steps run only after both saves succeed, so a failure while printing leaves the
         // invoice already stored with its fiscal number.
         await invoiceCreationService.NewCurrentInvoiceAsync( appContext );
         await printingService.PrintAsync( invoiceResponse, linkedCts.Token );
            
         navigationService.Navigate( PredefinedNavigationDestination.POS, true );
      }
      catch ( PfrStatusException ex )
      {
         // On a status error nothing is saved and no navigation happens; the status is kept in the
         // context, tagged with this service's name.
         appContext.LpfrStatus = ex.Status;
         appContext.LpfrStatus.Tag = "QuoteFinishingService";
      }
   }
}

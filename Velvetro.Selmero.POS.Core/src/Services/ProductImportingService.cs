/*
 * Reads a product list from an uploaded stream, treating it as a spreadsheet when its leading
 * bytes match a known signature and as delimited text otherwise, then adds the new products to the
 * current tenant and store. Each row becomes a ProductData, and its VAT text and unit text are
 * mapped to predefined tax and unit values. Rows that fail validation are added to the result's
 * error lines. Valid rows are checked against all stored products by code: matches are undeleted
 * and reported as ignored, and the rest become new products. Every change is written by one
 * SaveChangesAsync call at the end.
 */
using ClosedXML.Excel;
using Microsoft.EntityFrameworkCore;
using Velvetro.Framework.Enums;
using Velvetro.Framework.Validation;
using Velvetro.Mercury.DBContexts;
using Velvetro.Mercury.Enums;
using Velvetro.Mercury.Products;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using Velvetro.Framework.Exceptions;

namespace Velvetro.Selmero.POS.Services;

public class ProductImportingService : IProductImportingService
{
   private readonly AppContext appContext;

   private readonly MercuryDbContext mercuryDbContext;

   public ProductImportingService( MercuryDbContext mercuryDbContext )
   {
      this.mercuryDbContext = mercuryDbContext;
      // The instance that is current at construction is kept and used for every later import.
      appContext = AppContext.Current;
   }

   public async Task<ProductImportingResult> ImportAsync( Stream stream, CancellationToken cancellationToken )
   {
      // Both checks run before the stream is read, because new products take their PartitionKey
      // from TenantId and their BusinessUnitId from the selected store.
      if ( !appContext.TenantId.HasValue )
         throw new InvalidOperationException( "TenantId is not defined" );

      if (appContext.SelectedStore == null)
         throw new InvalidOperationException( "SelectedStore is not defined" );

      var imported = new List<ProductData>();
      var importErrorLines = new ObservableCollection<string>();
      // IsExcelFile rewinds the stream after peeking, so both branches start reading from the
      // beginning.
      if (IsExcelFile(stream))
      {
         using var workbook = new XLWorkbook( stream );
         var worksheet = workbook.Worksheets.First();
         // Reading starts at the first used row and moves down with RowBelow until a row's first
         // cell is empty, so one blank name ends the sheet even if rows follow it.
         var firstRow = worksheet.FirstRowUsed();
         var productRow = firstRow.RowUsed();

         while ( !productRow.Cell( 1 ).IsEmpty() )
         {
            // Columns are fixed by position: 1 name, 2 price, 3 category, 4 quantity, 5 VAT, 6
            // code, 7 barcode, 8 unit. An unknown VAT rate or an unreadable number throws, and the
            // catch below records that row as an error line.
            try
            {
            var vatPercentage = productRow.Cell( 5 ).GetString();
            var tax = GetProductTax( vatPercentage );

            var unit = GetMeasurementUnit( productRow.Cell( 8 ).GetString() );

            var data = new ProductData
            {
               Name = productRow.Cell( 1 ).GetString(),
               UnitPrice = productRow.Cell( 2 ).GetDouble(),
               Category = productRow.Cell( 3 ).GetString(),
               Quantity = productRow.Cell( 4 ).GetDouble(),
               Tax = tax,
               Code = productRow.Cell( 6 ).GetString(),
               Barcode = productRow.Cell( 7 ).GetString(),
               MeasurementUnit = unit
            };

            if ( data.IsValid() )
               imported.Add( data );
            else
               importErrorLines.Add( $"{productRow}:       -> {JsonConvert.SerializeObject( data )}" );
            }
            catch ( Exception )
            {
               importErrorLines.Add( $"{productRow}" );
            }

            productRow = productRow.RowBelow();
         }
      }
      else
      {
         var streamReader = new StreamReader( stream );
         var content = await streamReader.ReadToEndAsync( cancellationToken );
         // Only CRLF separates lines, so a file with bare LF endings arrives as a single line.
         var lines = content.Split( "\r\n" );

         foreach ( var rawLine in lines )
         {
            // All double quotes are removed before splitting, so a comma or semicolon inside a
            // quoted field still splits it.
            var line = rawLine.Replace( "\"", "" );
            try
            {
               if ( string.IsNullOrWhiteSpace( line ) )
                  continue;
               
               // Semicolons and commas are both separators, so a decimal comma in a price splits
               // that field in two.
               var splits = line.Split( ';', ',' );

               if (splits.Length < 4)
               {
                  importErrorLines.Add( line );
                  continue;
               }

               // The name is the first field and the other seven are counted from the end.
               // Example: 'Milk;1.2;Food;10;20;A1;;kom' gives price 1.2, VAT 20, code A1, an empty
               // barcode and unit kom. With fewer than eight fields the indexing or the price
               // parse throws, and the catch below records the line.
               string name = splits[0];
               string unitPrice = splits[^7];
               string category = splits[^6];
               string quantity = splits[^5];
               string vatPercentage = splits[^4];
               string code = splits[^3];
               string barcode = splits[^2];
               string measurementUnit = splits[^1];

               // A code or a barcode is required because matching and the new product's Code both
               // depend on one of them. ProductData.IsValid enforces the same rule again.
               if ( string.IsNullOrWhiteSpace( code ) && string.IsNullOrWhiteSpace( barcode ) )
               {
                  importErrorLines.Add( line );
                  continue;
               }

               // An unrecognised VAT text throws inside this try, so in text files it costs only
               // this line.
               var tax = GetProductTax( vatPercentage );
               var unit = GetMeasurementUnit( measurementUnit );

               // The price is read in the invariant culture, as the export writes it, so a file
               // reads back the same whatever the machine's regional settings.
               var data = new ProductData()
               {
                  Name = name,
                  UnitPrice = double.Parse( unitPrice, CultureInfo.InvariantCulture ),
                  Category = category,
                  Quantity = double.Parse( quantity ),
                  Tax = tax,
                  Code = code,
                  Barcode = barcode,
                  MeasurementUnit = unit
               };

               // Invalid rows are logged as the raw line with its quotes, while the catch logs the
               // quote-stripped line.
               if ( data.IsValid() )
                  imported.Add( data );
               else
                  importErrorLines.Add( rawLine );
            }
            catch ( Exception )
            {
               importErrorLines.Add( line );
            }
         }
      }

      var result = new ProductImportingResult
      {
         ErrorLines = importErrorLines
      };

      // Every product is loaded once and each new product is added to that list, so a second
      // imported row with the same code is ignored.
      var allProducts = await mercuryDbContext.Products.ToListAsync( cancellationToken );
      foreach ( var data in imported )
      {
         // A stored product matches when its Code equals the row's code or the row's barcode.
         // SingleOrDefault throws if two stored products match, which ends the import before
         // anything is saved.
         var alreadyExistingProduct = allProducts.SingleOrDefault( p => p.Code == data.Code || p.Code == data.Barcode );
         if ( alreadyExistingProduct != null )
         {
            // A match is restored by clearing DateDeleted, but its stored price, name and tax are
            // kept, and it is reported as ignored.
            alreadyExistingProduct.DateDeleted = null;
            if ( mercuryDbContext.Entry( alreadyExistingProduct ).State != EntityState.Added )
               mercuryDbContext.Products.Update( alreadyExistingProduct );
            result.Ignored.Add( alreadyExistingProduct );
         }
         else
         {
            // The barcode takes priority as the product code when present. For example, code A1
            // with barcode 123 stores 123, and code A1 with no barcode stores A1.
            var product = new Product()
            {
               BusinessUnitId = appContext.SelectedStore.Id,
               Code = string.IsNullOrEmpty( data.Barcode ) ? data.Code ?? throw new InvalidOperationException() : data.Barcode,
               MeasurementUnitId = data.MeasurementUnit,
               Name = data.Name,
               Note = "Auto import",
               PartitionKey = appContext.TenantId.Value,
               Price = (decimal)data.UnitPrice,
               Tags = data.Category,
               TaxId = data.Tax
            };

            // The Product entity is validated as well. A failure is recorded as its JSON in the
            // same error list that the parse step fills.
            if ( LightEntityValidator.Current.IsValid( product ) )
            {
               await mercuryDbContext.Products.AddAsync( product, cancellationToken );
               allProducts.Add( product );
               result.Added.Add( product );
            }
            else
            {
               result.ErrorLines.Add( JsonConvert.SerializeObject( product ) );
            }
         }
      }

      // One save commits every added product and every undeleted match together.
      await mercuryDbContext.SaveChangesAsync( cancellationToken );
      
      return result;
   }

   /// <summary>
   /// Lowercases the text and maps known spellings, and blank or unknown text falls back to H87.
   /// For example, 'LIT' gives LTR and 'pcs' gives H87.
   /// </summary>
   private PredefinedMeasurementUnit GetMeasurementUnit( string measurementUnit )
   {
      var unit = PredefinedMeasurementUnit.H87;
      if ( string.IsNullOrWhiteSpace( measurementUnit ) )
         return unit;

      switch ( measurementUnit.ToLower() )
      {
         case "kom":
         case "h87":
            unit = PredefinedMeasurementUnit.H87;
            break;

         case "kg":
         case "kgm":
            unit = PredefinedMeasurementUnit.KGM;
            break;

         case "l":
         case "lit":
         case "ltr":
            unit = PredefinedMeasurementUnit.LTR;
            break;

         case "m":
         case "met":
         case "mtr":
            unit = PredefinedMeasurementUnit.MTR;
            break;

         case "m2":
         case "mtk":
            unit = PredefinedMeasurementUnit.MTK;
            break;

         case "m3":
         case "mtq":
            unit = PredefinedMeasurementUnit.MTQ;
            break;
      }

      return unit;
   }

   /// <summary>
   /// Only the exact strings 0, 9, 10, 19 and 20 are accepted, so text such as '20.0' or ' 20'
   /// throws. IsDevelopmentVsdc must be set, and the zero rate also depends on IsVatCompany.
   /// </summary>
   private PredefinedProductTax GetProductTax( string vatPercentage )
   {
      bool? isVsdcMode = appContext.IsDevelopmentVsdc;
      if (!isVsdcMode.HasValue)
         throw new NeverShouldHappenException();
      
      PredefinedProductTax tax;
      switch ( vatPercentage )
      {
         case "0":
            tax = PredefinedProductTaxExtensions.GetNoTaxId( isVsdcMode.Value, AppContext.Current.IsVatCompany );
            break;

         case "9":
         case "10":
            tax = PredefinedProductTaxExtensions.GetLowTaxId( isVsdcMode.Value );
            break;

         case "19":
         case "20":
            tax = PredefinedProductTaxExtensions.GetRegularTaxId( isVsdcMode.Value );
            break;

         default:
            throw new NeverShouldHappenException( "Invalid vatPercentage:" + vatPercentage );
      }

      return tax;
   }

   /// <summary>
   /// Reads up to 512 bytes and then sets Position back to 0, so the stream must support seeking.
   /// Content shorter than 512 bytes is always treated as text.
   /// </summary>
   private bool IsExcelFile( Stream stream )
   {
      var buffer = new byte[512];
      var bytesRead = stream.Read( buffer, 0, buffer.Length );
      stream.Position = 0;

      if ( bytesRead < 512 )
         return false;

      // Check ZIP or OLE compound file signature
      var signature = BitConverter.ToUInt32( buffer, 0 );

      // The first four bytes, read in machine byte order, must equal one of these constants; any
      // other start means delimited text.
      const uint zip = 0x04034b50;
      const uint oleCompound = 0xE011CFD0;
      switch ( signature )
      {
         case zip:
         case oleCompound:
            return true;

         default:
            return false;
      }
   }

   /// <summary>
   /// Holds one parsed row before it becomes a Product. IsValid combines the attribute checks run
   /// by LightEntityValidator with the rule that the code or the barcode is not blank.
   /// </summary>
   internal class ProductData
   {
      [Required( AllowEmptyStrings = false )]
      public string Name { get; set; } = null!;

      [IsPositive]
      public double UnitPrice { get; set; }

      public string? Category { get; set; }
      public double Quantity { get; set; }

      [IsPositive]
      public PredefinedProductTax Tax { get; set; }

      [IsPositive]
      public PredefinedMeasurementUnit MeasurementUnit { get; set; }
      public string? Code { get; set; }
      public string? Barcode { get; set; }

      public bool IsValid() => LightEntityValidator.Current.IsValid( this ) &&
                               ( !string.IsNullOrWhiteSpace( Code ) || !string.IsNullOrWhiteSpace( Barcode ) );
   }
}

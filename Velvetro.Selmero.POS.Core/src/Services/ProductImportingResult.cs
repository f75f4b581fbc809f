/*
 * Holds the outcome of a product import as three bindable lists: added products, ignored products
 * and raw error lines. Each setter raises a property change, but only when a list is replaced, not
 * when it is edited in place.
 */
using Velvetro.Framework.Domain;
using Velvetro.Mercury.Products;

namespace Velvetro.Selmero.POS.Services;

public class ProductImportingResult : BindableBase<ProductImportingResult>
{
    private IList<string> errorLines = new List<string>();

    private IList<Product> added = new List<Product>();

    private IList<Product> ignored = new List<Product>();

    public IList<Product> Ignored
    {
        get => ignored;
        set
        {
            ignored = value;
            OnPropertyChanged(nameof(Ignored));
        }
    }

    public IList<Product> Added
    {
        get => added;
        set
        {
            added = value;
            OnPropertyChanged(nameof(Added));
        }
    }

    public IList<string> ErrorLines
    {
        get => errorLines;
        set
        {
            errorLines = value;
            OnPropertyChanged(nameof(ErrorLines));
        }
    }

    public override object Clone()
    {
        // Each list is rebuilt through its Clone extension, and the setters raise notifications on
        // the new instance.
        return new ProductImportingResult { Added = Added.Clone(), ErrorLines = ErrorLines.Clone(), Ignored = Ignored.Clone() };
    }

    public override bool Equals(ProductImportingResult other)
    {
        // Equality compares elements in order, so the same items in a different order are unequal;
        // a null other gives false.
        return other != null && ErrorLines.SequenceEqual(other.ErrorLines) &&
               Added.SequenceEqual(other.Added) && Ignored.SequenceEqual(other.Ignored);
    }
}

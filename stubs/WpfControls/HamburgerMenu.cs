/*
 * Replaces MahApps.Metro's HamburgerMenu (package MahApps.Metro, not served here) with the members
 * the till uses: a list of HamburgerMenuIconItem entries (Tag, Label, Icon) that raises ItemInvoked
 * with the picked item.
 */
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls;

public class HamburgerMenu : ListBox
{
    public event EventHandler<HamburgerMenuItemInvokedEventArgs> ItemInvoked;

    public HamburgerMenu()
    {
        DisplayMemberPath = nameof(HamburgerMenuIconItem.Label);
    }

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        if (SelectedItem != null)
        {
            ItemInvoked?.Invoke(this, new HamburgerMenuItemInvokedEventArgs { InvokedItem = SelectedItem });
        }
    }
}

public class HamburgerMenuIconItem : DependencyObject
{
    public static readonly DependencyProperty LabelProperty =
        DependencyProperty.Register(nameof(Label), typeof(string), typeof(HamburgerMenuIconItem));

    public static readonly DependencyProperty TagProperty =
        DependencyProperty.Register(nameof(Tag), typeof(object), typeof(HamburgerMenuIconItem));

    public static readonly DependencyProperty IconProperty =
        DependencyProperty.Register(nameof(Icon), typeof(object), typeof(HamburgerMenuIconItem));

    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public object Tag
    {
        get => GetValue(TagProperty);
        set => SetValue(TagProperty, value);
    }

    public object Icon
    {
        get => GetValue(IconProperty);
        set => SetValue(IconProperty, value);
    }
}

public class HamburgerMenuItemInvokedEventArgs : EventArgs
{
    public object InvokedItem { get; set; }
}

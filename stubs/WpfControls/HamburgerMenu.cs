/*
 * Replaces MahApps.Metro's HamburgerMenu (package MahApps.Metro, not served here) with the members
 * the till uses: a list of HamburgerMenuIconItem entries (Tag, Label, Icon) that raises ItemInvoked
 * with the clicked item on every click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MahApps.Metro.Controls;

public class HamburgerMenu : ListBox
{
    public event EventHandler<HamburgerMenuItemInvokedEventArgs> ItemInvoked;

    public HamburgerMenu()
    {
        DisplayMemberPath = nameof(HamburgerMenuIconItem.Label);
    }

    /// <summary>
    /// Every click of an item raises ItemInvoked, the selected one included.
    /// </summary>
    protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
    {
        base.OnPreviewMouseLeftButtonUp(e);
        if (ContainerFromElement((DependencyObject)e.OriginalSource) is ListBoxItem item)
        {
            ItemInvoked?.Invoke(this, new HamburgerMenuItemInvokedEventArgs { InvokedItem = ItemContainerGenerator.ItemFromContainer(item) });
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

/*
 * Shows a drop-down of items, each with a check box, and keeps a one-line summary of the ticked
 * item names over the closed combo box. Items come in through SourceItems. Whenever that list is
 * replaced or any box is ticked or unticked, FindCheckedItems walks the list, joins the checked
 * names with ", " and writes the result both to SelectedItems and to the summary text block. The
 * combo box's own selection is cleared on every change, so only the summary overlay is seen, and a
 * watermark text block shows instead when nothing is ticked. SelectionChanged is raised only after
 * the summary has been rebuilt.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace ValleTra.CustomControls;

/// <summary>
/// Interaction logic for MultiSelectComboBox.xaml
/// </summary>
public partial class MultiSelectComboBox : UserControl
{
    // Using a DependencyProperty as the backing store for SourceItems. 
    // This enables animation, styling, binding, etc...
    public static readonly DependencyProperty SourceItemsProperty =
        DependencyProperty.Register(nameof(SourceItems),
        typeof(IEnumerable<IMultiSelectComboboxSourceModel>),
        typeof(MultiSelectComboBox),
        new PropertyMetadata(null, OnSourceItemsChanged));

    // Using a DependencyProperty as the backing store for SelectedItems.
    // This enables animation, styling, binding, etc...
    public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register(nameof(SelectedItems), typeof(string), typeof(MultiSelectComboBox), new PropertyMetadata("", new PropertyChangedCallback(OnSelectedItemsChanged)));
    // Using a DependencyProperty as the backing store for Watermark.
    // This enables animation, styling, binding, etc...
    public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(nameof(Watermark), typeof(string), typeof(MultiSelectComboBox), new PropertyMetadata(null, new PropertyChangedCallback(OnWatermarkChanged)));
    //Event handlers
    public event RoutedEventHandler SelectionChanged;
    public MultiSelectComboBox()
    {
        InitializeComponent();
        // At construction the properties still hold their defaults (a null list, an empty summary,
        // a null watermark), so these lines only seed the named child elements; later values
        // arrive through the change callbacks.
        cb.ItemsSource = SourceItems;
        tbSelectedItems.Text = SelectedItems;
        tbWatermark.Text = Watermark;
    }

    public IEnumerable<IMultiSelectComboboxSourceModel> SourceItems
    {
        get { return (IEnumerable<IMultiSelectComboboxSourceModel>)GetValue(SourceItemsProperty); }
        set
        {
            SetValue(SourceItemsProperty, value);
            // The summary is rebuilt here only when the value is set through this CLR setter;
            // bindings and styles bypass it, which is why OnSourceItemsChanged repeats the work.
            FindCheckedItems();
        }
    }
    private static void OnSourceItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is MultiSelectComboBox)
        {
            MultiSelectComboBox m = d as MultiSelectComboBox;
            // A null list is ignored, so the combo box keeps showing the previous items and
            // summary.
            if (e.NewValue is not null)
            {
                m.cb.ItemsSource = (IEnumerable<IMultiSelectComboboxSourceModel>)e.NewValue;
                m.FindCheckedItems();
            }
        }
    }



    public string SelectedItems
    {
        get { return (string)GetValue(SelectedItemsProperty); }
        set { SetValue(SelectedItemsProperty, value); }
    }

    private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is MultiSelectComboBox)
        {
            MultiSelectComboBox m = d as MultiSelectComboBox;
            // A null summary is ignored, and the text block keeps its last text.
            if (e.NewValue is not null)
            {
                m.tbSelectedItems.Text = e.NewValue as string;
            }
        }
    }

    public string? Watermark
    {
        get { return (string)GetValue(WatermarkProperty); }
        set { SetValue(WatermarkProperty, value); }
    }
    private static void OnWatermarkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is MultiSelectComboBox)
        {
            var me = d as MultiSelectComboBox;
            me.tbWatermark.Text = e.NewValue as string;
        }
    }

    /// <summary>
    /// The item template wires this to both Checked and Unchecked, so ticking and unticking alike
    /// rebuild the summary. The check box itself is passed on as the sender of SelectionChanged.
    /// </summary>
    private void checkBox_Checked(object sender, RoutedEventArgs e)
    {
        FindCheckedItems();
        SelectionChanged?.Invoke(sender, e);
    }

    /// <summary>
    /// Setting SelectedItem to null raises this handler once more, but with nothing selected the
    /// assignment changes nothing, so it does not loop.
    /// </summary>
    private void cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Prevents the combox to keep the first value as selected by default. Even if our combobox is multiselect. 
        cb.SelectedItem = null;
    }

    public void FindCheckedItems()
    {
        if (SourceItems != null)
        {
            StringBuilder builder = new StringBuilder();
            foreach (IMultiSelectComboboxSourceModel item in SourceItems)
            {
                // Only the first checked name is added bare, and every later one gets a ", "
                // prefix. For example, with A checked, B unchecked and C checked, the summary is
                // "A, C".
                if (item.IsChecked && builder.Length == 0)
                {
                    builder.Append(item.ItemName);
                }
                else if (item.IsChecked)
                {
                    builder.Append($", {item.ItemName}");
                }

            }
            // Assigning SelectedItems also reaches the text block through OnSelectedItemsChanged,
            // and it exposes the summary to anything bound to the property.
            this.SelectedItems = builder.ToString();
            tbSelectedItems.Text = builder.ToString();
            // An empty summary shows the watermark. Hidden is used rather than Collapsed, so the
            // watermark keeps its layout space.
            if (builder.Length == 0)
            {
                tbWatermark.Visibility = Visibility.Visible;
            }
            else
            {
                tbWatermark.Visibility = Visibility.Hidden;
            }
        }
    }
}

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PrzeciągnijIUpuść
{
    public static class ListBoxExtensions
    {
        public static ListBoxItem GetItemAt(this ListBox listBox, Point position)
        {
            var hitTestResult = VisualTreeHelper.HitTest(listBox, position);

            var item = hitTestResult?.VisualHit as DependencyObject;

            // The hit is usually an inner visual such as the text, so this climbs to the owning
            // ListBoxItem, giving null if there is none or nothing was hit (the list holds the
            // mouse while the button is down, so the point may lie outside it).
            while (item != null && !(item is ListBoxItem))
            {
                item = VisualTreeHelper.GetParent(item);
            }

            return item as ListBoxItem;
        }

        public static int IndexFromPoint(this ListBox listBox, Point position)
        {
            var item = listBox.GetItemAt(position);
            // IndexOf returns -1 when no item was hit.
            return listBox.Items.IndexOf(item);
        }
    }
    /// <summary>
    /// Logika interakcji dla klasy MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        const string formatLista = "Format_Lista";
        const string formatElementListy = "Format_ElementListy";
        private const int minimumDragDistance = 20;

        Point? pozycjaPoczątkowa = null;
        public MainWindow()
        {
            InitializeComponent();
        }

        private void ListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The position is taken relative to the window, like in MouseMove, so the two points
            // can be subtracted.
            pozycjaPoczątkowa = e.GetPosition(this);
        }

        private void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            Point pozycja = e.GetPosition(this);
            if (e.LeftButton == MouseButtonState.Released || !pozycjaPoczątkowa.HasValue)
                return;
            Vector diff = pozycja - (Point)pozycjaPoczątkowa;
            if((Math.Abs(diff.X) > minimumDragDistance || Math.Abs(diff.Y) > minimumDragDistance))
            {
                // Clearing this means one button press starts at most one drag.
                pozycjaPoczątkowa = null;
                ListBox lb = (sender as ListBox);
                ListBoxItem item = lb.GetItemAt(e.GetPosition(lb));
                string text = "";
                foreach(ListBoxItem lbi in lb.SelectedItems)
                {
                    text += (lbi.Content as String) + "\n";
                }
                // A drag starts only when the pointer is over an item.
                if(item != null)
                {
                    DataObject d = new DataObject();
                    // The source list travels under its own format next to the text.
                    d.SetData(formatLista, lb);
                    d.SetData(DataFormats.StringFormat, text);
                    DragDrop.DoDragDrop(lb, d, DragDropEffects.Copy | DragDropEffects.Move);
                }
            }
                

        }

        private void ListBox_DragEnter(object sender, DragEventArgs e)
        {
            if(e.KeyStates.HasFlag(DragDropKeyStates.ControlKey))
                e.Effects = DragDropEffects.Copy;
            else
                e.Effects = DragDropEffects.Move;
        }

        private void ListBox_Drop(object sender, DragEventArgs e)
        {
            ListBox lbDocelowy = (sender as ListBox);
            ListBox lbŹródłowy = (e.Data.GetData(formatLista) as ListBox);
            int index = lbDocelowy.IndexFromPoint(e.GetPosition(lbDocelowy));
            string dane = e.Data.GetData(DataFormats.StringFormat) as String;
            if (dane == null)
                return;
            // Text is split on newlines. The trailing "\n" after the last entry yields an empty
            // piece, and RemoveEmptyEntries drops it, along with any entry whose content was
            // empty. '\r' splits too, as other programs end their lines with "\r\n".
            string[] tekst = dane.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            foreach(string s in tekst)
            {
                ListBoxItem lbi = new ListBoxItem() { Content = s };
                // The index is -1 when the drop point is not over an item, and then the entries
                // are appended.
                if (index < 0)
                    lbDocelowy.Items.Add(lbi);
                else
                    lbDocelowy.Items.Insert(index++, lbi);
            }
            // Without Ctrl the entries move, so the list they were dragged from loses them. Text
            // from another program has no source list and is only added.
            if (lbŹródłowy != null && !e.KeyStates.HasFlag(DragDropKeyStates.ControlKey))
            {
                // A copy is taken, as removing an entry changes SelectedItems.
                foreach(ListBoxItem lbi in lbŹródłowy.SelectedItems.Cast<ListBoxItem>().ToList())
                {
                    lbŹródłowy.Items.Remove(lbi);
                }
            }
        }
    }
}

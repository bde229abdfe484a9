/*
 * DataGridView that can be bound to a list sortable by clicking a column header, and that unbinds
 * its data source when disposed. DataSourceSortable wraps a List in a SortableBindingList. Its
 * sort reorders the items with the default comparer on the clicked property and then raises a
 * Reset so the grid redraws.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace NtClass.Controls
{
    public class ntGrid : DataGridView
    {
        /// <summary>Lista que a grade pode ordenar ao clicar no cabeçalho da coluna.</summary>
        public class SortableBindingList<T> : BindingList<T>
        {
            private bool ordenada;
            private ListSortDirection direcao;
            private PropertyDescriptor propriedade;

            public SortableBindingList() : base(new List<T>())
            {
            }

            /// <summary>
            /// The items are copied into a new List, so sorting reorders the copy and not the
            /// caller's list.
            /// </summary>
            public SortableBindingList(IEnumerable<T> lista) : base(new List<T>(lista))
            {
            }

            protected override bool SupportsSortingCore { get { return true; } }
            protected override bool IsSortedCore { get { return ordenada; } }
            protected override ListSortDirection SortDirectionCore { get { return direcao; } }
            protected override PropertyDescriptor SortPropertyCore { get { return propriedade; } }

            protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
            {
                ((List<T>)Items).Sort((a, b) =>
                {
                    // Comparer.Default compares values through IComparable and treats null as
                    // smaller than any value. Descending order just negates the result.
                    int r = Comparer.Default.Compare(prop.GetValue(a), prop.GetValue(b));
                    return direction == ListSortDirection.Ascending ? r : -r;
                });
                propriedade = prop;
                direcao = direction;
                ordenada = true;
                // Reset makes the bound grid reload all rows in the new order.
                OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
            }

            /// <summary>
            /// Removing the sort only clears the flags; the items keep their sorted order.
            /// </summary>
            protected override void RemoveSortCore()
            {
                ordenada = false;
                propriedade = null;
            }
        }

        public void DataSourceSortable<T>(List<T> lista)
        {
            DataSource = new SortableBindingList<T>(lista);
        }

        /// <summary>Ao ser descartada, a grade larga a lista: no Mono, a grade descartada segue ouvindo a lista e falha na próxima remoção.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                DataSource = null;
            base.Dispose(disposing);
        }
    }
}

/*
 * A table column that carries only a preferred width, which is auto by default and fixed when the
 * column is built from a Length.
 */
using System.Runtime.InteropServices;


namespace Cyledex.Toolkit.Documents.Tables
{
	/// <summary>
	/// Represents a single column in a table.
	/// </summary>
	[ComVisible(true)]
	public class TableColumn : DocumentObject
	{
		static internal readonly PropertyKey<TableWidth> PreferredWidthProperty = new PropertyKey<TableWidth>();

		public TableColumn()
		{
			this.PreferredWidth = TableWidth.Auto();
		}

		public TableColumn(TableWidth preferedWidth)
		{
            this.PreferredWidth = preferedWidth;
		}

		public TableColumn(Length preferedWidth)
		{
			this.PreferredWidth = TableWidth.Fixed(preferedWidth);
		}
		
		public TableWidth PreferredWidth
		{
			get { return GetValue(PreferredWidthProperty); }
			set { this.SetValue(PreferredWidthProperty, value); }
		}
				
		public override string ToString()
		{
			// When the column sits in a TableColumnCollection, its position there is included; a
			// column with no parent list prints only its width.
			var collection = (TableColumnCollection)GetParentList();
			if (collection != null)
			{
				return string.Format("TableColumn, Order: {0}, Width: {1}", collection.IndexOf(this), this.PreferredWidth);
			}

			return string.Format("TableColumn, Width: {0}", this.PreferredWidth);
		}
	}
}

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

// Base of the generated data tables: the rows are the table's public fields of the row type, in declaration order.
public class DTable<T> : IEnumerable<T> where T : class
{
	List<T> _rows;

	List<T> rows
	{
		get
		{
			if(_rows == null)
			{
				_rows = GetType().GetFields().Where(f => f.FieldType == typeof(T)).OrderBy(f => f.MetadataToken).Select(f => (T)f.GetValue(this)).ToList();
			}
			return _rows;
		}
	}

	public int Length { get { return rows.Count; } }

	public T this[int index] { get { return rows[index]; } }

	public IEnumerator<T> GetEnumerator() { return rows.GetEnumerator(); }

	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}

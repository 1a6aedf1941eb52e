using System.Collections;
using System.Text;

/// <summary>
/// Splits CSV text into rows (ArrayList) of fields (string). A field in double quotes may hold
/// commas, line breaks and doubled quotes (""), which read as one quote. Empty lines are skipped.
/// </summary>
public class CSVReader
{
	public static ArrayList CsvToArrayList( string csvText )
	{
		ArrayList rows = new ArrayList();
		ArrayList row = new ArrayList();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		bool lineHasData = false;

		for( int i = 0; i < csvText.Length; i++ )
		{
			char c = csvText[i];
			if( quoted )
			{
				if( c != '"' )
				{
					field.Append( c );
				}
				else if( i + 1 < csvText.Length && csvText[i + 1] == '"' )
				{
					field.Append( '"' );
					i++;
				}
				else
				{
					quoted = false;
				}
				continue;
			}

			switch( c )
			{
			case '"':
				quoted = true;
				lineHasData = true;
				break;
			case ',':
				row.Add( field.ToString() );
				field.Length = 0;
				lineHasData = true;
				break;
			case '\r':
			case '\uFEFF':	// 改行コードCRLF・BOM
				break;
			case '\n':
				if( lineHasData )
				{
					row.Add( field.ToString() );
					rows.Add( row );
					row = new ArrayList();
				}
				field.Length = 0;
				lineHasData = false;
				break;
			default:
				field.Append( c );
				lineHasData = true;
				break;
			}
		}

		if( lineHasData )
		{
			row.Add( field.ToString() );
			rows.Add( row );
		}
		return rows;
	}
}

/*
 * GridInfo holds a grid cell's code, room type, row, column, detail and expansion level from a
 * Hashtable. GetGridInfoFromTile turns a Tile's position into a "grid row,col" code and loads that
 * cell.
 */
using System.Collections;

public class GridInfo
{
	public string code;
	public int TypeofRoom;
	public int row;
	public string GridDetail;
	public int ExpansionLevel;
	public int col;
	
	public GridInfo(Hashtable loadData)
	{
		code = loadData["code"].ToString();
		
		TypeofRoom = int.Parse( loadData["TypeOfRoom"].ToString() );
		
		row = int.Parse( loadData["row"].ToString() );
		
		GridDetail = loadData["GridDetail"].ToString();
		
		ExpansionLevel = int.Parse( loadData["ExpansionLevel"].ToString() );
		
		col = int.Parse( loadData["col"].ToString() );
	}
	
	public static GridInfo GetGridInfoFromTile(Tile _Tile)
	{
		int row = _Tile.getRow();
		int col = _Tile.getCol();
		
		// Shuttle bay tiles shift two columns left and engineering room tiles four before the
		// lookup.
		if(_Tile.getTileType() == Tile.ETileType.ShuttleBay)
			col -= 2;
		else if(_Tile.getTileType() == Tile.ETileType.EngineeringRoom)
			col -= 4;
		
		Hashtable hash = null;
		
		// Rows up to 16 map to row*2+4, rows 17 to 27 to row*2+3, and later rows to row*2+2; for
		// example, a shuttle bay at row 20, col 9 gives "grid 43,7".
		if(row <= 16)
		{
			hash= HashTableRetrieval.GetHashTableFromStringCode("grid " + (row*2 + 4) + "," +col);	
		}
		else if( row >16 && row <= 27)
		{
			hash= HashTableRetrieval.GetHashTableFromStringCode("grid " + (row*2 + 3) + "," +col);
		}
		else
		{
			hash= HashTableRetrieval.GetHashTableFromStringCode("grid " + (row*2 + 2) + "," +col);	
		}
		
		// Returns null when the code resolves to no table.
		if(hash != null)
			return new GridInfo(hash);
		
		return null;
	}
}

/*
 * Lists the four kinds of data command: insert, update, delete and select.
 */
namespace DataObjects.DataIO
{
	public enum ECommandProcessing
	{
		Insert,
		Update,
		Delete,
		Select,
	}



}

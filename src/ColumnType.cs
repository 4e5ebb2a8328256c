/*
 * Column value kinds; Ignore is first, so default(ColumnType) means Ignore.
 */
namespace LiDaSt
{
	public enum ColumnType
	{
		Ignore,
        Int,
        String,
        Date,
        Float
	}
}

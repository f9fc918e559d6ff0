/*
 * A mutable pair of integer width and height, held as a class.
 */
namespace ZenreVex.Common
{
	public class IntSize
	{
		public int Width, Height;
	}
}

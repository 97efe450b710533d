/*
 * Holds one shared static float, starting at 0, that any code can read or set.
 */
namespace MyNgui
{
	// UIRootを固定サイズにした時の位置の差分
	public class Scalable
	{
		public static float fScalableDiffPos = 0f;
	}
}

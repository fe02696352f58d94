using Microsoft.Xna.Framework.Content;

namespace CaveBottom
{
	/// <summary>
	/// Defines the players facing direction.
	/// </summary>
	public enum FaceDirection
	{
		/// <summary>
		/// With values of -1 and 1, casting to int gives a direction sign.
		/// </summary>
		Left = -1,
		Right = 1,
	}
}

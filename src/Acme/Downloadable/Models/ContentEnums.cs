/*
 * Holds a picture status enum; its default value 0 names no member.
 */
namespace Acme.Downloadable.Models
{
	public static class ContentEnums
	{
		public enum PictureStatusState
		{
			UNDEFINED = -1,
			STARTED = 1,
			COMPLETED = 2
		}
	}
}

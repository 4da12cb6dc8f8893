/*
 * Wraps a single image address given at construction.
 */
namespace RentaBex.CrossPromo.Plugin.Domain
{
	public class ImageDesc
	{
		public string ImageURL;

		public ImageDesc(string imageURL)
		{
			this.ImageURL = imageURL;
		}

	}
}

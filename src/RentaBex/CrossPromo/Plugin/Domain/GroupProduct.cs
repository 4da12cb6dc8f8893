/*
 * Holds a list of products, initially empty, together with a MoreGamesFilters value.
 */
using System.Collections.Generic;

namespace RentaBex.CrossPromo.Plugin.Domain
{
	public class GroupProduct 
	{
		public List<Product> products;
		public MoreGamesFilters Filters;

		public GroupProduct()
		{
			products = new List<Product>();
		}

    }
}

/*
 * Serializable reply payload; one reply may fill users, a single user id and login name, one
 * product or a product list.
 */
using System;
using System.Collections.Generic;

namespace RentaBex.Common.Plugin.Domain
{
  [Serializable]
  public class ApiResponse
  {

    public ApiResponseUser[] users;

    public int user_id;
    public string login_name;
    public List<CrossPromo.Plugin.Domain.Product> products;
    public CrossPromo.Plugin.Domain.Product product;
  }
}

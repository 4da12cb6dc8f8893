/*
 * Serializable user record pairing a numeric id with a login name.
 */
using System;

namespace RentaBex.Common.Plugin.Domain
{

  [Serializable]
  public class ApiResponseUser
  {

    public string login_name;
    public int user_id;

    /// <summary>
    /// Leaves user_id at zero and login_name null.
    /// </summary>
    public ApiResponseUser()
    {
    }

    public ApiResponseUser(int user_id, string login_name)
    {

      this.user_id = user_id;
      this.login_name = login_name;
    }
  }
}

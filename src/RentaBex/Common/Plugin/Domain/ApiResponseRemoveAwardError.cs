/*
 * Error reply for award removal, listing awards not owned and awards judged invalid.
 */
using System;

namespace RentaBex.Common.Plugin.Domain
{
  [Serializable]
  public class ApiResponseRemoveAwardError : ApiResponseError
  {

    public Details error_details;

    [Serializable]
    public class Details
    {

      public string[] not_owned_awards;
      public string[] invalid_awards;
    }
  }
}

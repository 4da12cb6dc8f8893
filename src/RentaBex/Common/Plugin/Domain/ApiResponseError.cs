/*
 * Error reply shape that adds description and code strings to WebError.
 */
using TorsaNix.Web;
using System;

namespace RentaBex.Common.Plugin.Domain
{
  [Serializable]
  public class ApiResponseError : WebError
  {

    public string error_description;
    public string error_code;
  }
}

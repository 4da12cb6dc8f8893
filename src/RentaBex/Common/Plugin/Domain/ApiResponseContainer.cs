/*
 * Serializable envelope whose data field holds a reply's ApiResponse payload.
 */
using System;

namespace RentaBex.Common.Plugin.Domain
{
  [Serializable]
  public class ApiResponseContainer
  {

    public ApiResponse data;
  }
}

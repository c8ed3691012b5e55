/*
 * Sends sensor calibration commands for a device handle over HTTP: start, stop, rename a surface
 * and delete a surface. Every call blocks on .Result until the response arrives. Start and Rename
 * send the Surface encoded with a protobuf formatter, while Stop and Delete post an empty body.
 * Rename and Delete return true only for a success status code. Exceptions are logged and give
 * false, except in StopCalibration, which lets them propagate.
 */
using Contract.SensorCalibrationLib;
using Ixtelin.Welbevia.Logging;
using System;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Reflection;
using WebApiContrib.Formatting;

namespace Ixtelin.Welbevia.Common
{
  public partial class SensorCalibrationClient
  {
    private HttpConnectionHelper _http = null;

    public SensorCalibrationClient()
    {
      _http = new HttpConnectionHelper();
    }

    public void StartCalibration(long handle, Surface surface)
    {
      try
      {
        var url = string.Format("api/SensorCalibration/startcalibration/?handle={0}", handle);
        // .Result blocks the calling thread, and a failed request surfaces as an exception that
        // the catch below logs. The status code is logged but not checked, so the caller gets no
        // result.
        var response = _http.Client.PostAsync<Surface>(url, surface, new ProtoBufFormatter()).Result;
        // The log prefix is built by reflection, for example
        // "Ixtelin.Welbevia.Common.SensorCalibrationClient.StartCalibration Backend response:",
        // followed by the response text.
        RzLogger.WriteLine(string.Format("{0}.{1}", MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name) +
            " Backend response: " + Environment.NewLine + response.ToString());
      }
      catch (Exception ex)
      {
        RzLogger.WriteLine("BACKEND - SensorCalibrationClient: Exception in StartCalibration" + Environment.NewLine + ex.ToString());
      }
    }

    public void StopCalibration(long handle)
    {
      // This method has no catch, so a failed request throws to the caller. A non-success status
      // is neither logged nor reported.
      string url = $"api/SensorCalibration/stopcalibration/?handle={handle}";

      var response = _http.Client.PostAsync(url, null).Result;

      if (response.IsSuccessStatusCode)
      {
        RzLogger.WriteLine("Stop sensor calibration success.");
      }
    }

    public bool Rename(long handle, Surface surface)
    {
      try
      {
        var url = string.Format("api/SensorCalibration/renamesurface/?handle={0}", handle);
        var response = _http.Client.PostAsync<Surface>(url, surface, new ProtoBufFormatter()).Result;
        RzLogger.WriteLine(string.Format("{0}.{1}", MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name) +
            " Backend response: " + Environment.NewLine + response.ToString());
        // Only a 2xx status counts as success. Any other status falls through to return false.
        if (response.IsSuccessStatusCode)
        {
          RzLogger.WriteLine("Success");
          return true;
        }
      }
      catch (Exception ex)
      {
        RzLogger.WriteLine("BACKEND - SensorCalibrationClient: Exception in Rename" + Environment.NewLine + ex.ToString());
      }
      return false;
    }

    public bool Delete(long handle, Guid guid)
    {
      try
      {
        // The guid is written in its default hyphenated form in the query string.
        var url = string.Format("api/SensorCalibration/deletesurface/?handle={0}&guid={1}", handle, guid);
        var response = _http.Client.PostAsync(url, null).Result;
        RzLogger.WriteLine(string.Format("{0}.{1}", MethodBase.GetCurrentMethod().DeclaringType.FullName, MethodBase.GetCurrentMethod().Name) +
            " Backend response: " + Environment.NewLine + response.ToString());
        if (response.IsSuccessStatusCode)
        {
          RzLogger.WriteLine("Success");
          return true;
        }
      }
      catch (Exception ex)
      {
        RzLogger.WriteLine("BACKEND - SensorCalibrationClient: Exception in Delete" + Environment.NewLine + ex.ToString());
      }
      return false;
    }
  }
}

/*
 * Fetches a product image from a fixed web address and saves it under a relative PluginImages
 * folder, choosing the selector thumbnail or the full image by type. The remote name is built by
 * filling a template from an anonymous object whose property names match its placeholders, while
 * the local name is concatenated directly in the same pattern. The local path is returned whether
 * or not the download happened, including after a logged exception.
 */
using Ixtelin.Welbevia.Logging;
using System;
using System.IO;
using System.Net;

namespace Ixtelin.Welbevia.Common
{
   public class PluginItems
    {
       private const string WEB_API_URL = "http://heatmaps.plugin-images.example/";
       private string smallImageTemplate = "{PID}_{EDITIONID}_{LAYOUT}_selector.png";
       private string largeImageTemplate = "{PID}_{EDITIONID}_{LAYOUT}.png";
       private string pluginImagesDirectory = "";

       public PluginItems()
       {
       }

       public string getPluginImage(string productId, string editionId, string layout, string type)
       {
           string file,webimage_url;
           file = webimage_url = "";
           try
           {
               var productinfo = new
               {
                   PID = productId,
                   EDITIONID = editionId,
                   LAYOUT = layout,
               };

               // Only the exact string "thumbnail" selects the _selector image; any other type,
               // including null, gets the full image, e.g. P1, E2, L3 as thumbnail gives
               // ../PluginImages/P1_E2_L3_selector.png.
               if (type == "thumbnail")
               {
                   file = "../PluginImages/" + productId + "_" + editionId + "_" + layout + "_selector.png";
                   webimage_url = PluginItems.WEB_API_URL + StringHelper.FormatWith(smallImageTemplate, productinfo);
               }
               else
               {
                   file = "../PluginImages/" + productId + "_" + editionId + "_" + layout + ".png";
                   webimage_url = PluginItems.WEB_API_URL + StringHelper.FormatWith(largeImageTemplate, productinfo);
               }

               HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(webimage_url);
               // GetResponse throws WebException for 4xx and 5xx replies, so those go to the catch
               // instead of the status test below.
               using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())

               // Check that the remote file was found. The ContentType
               // check is performed since a request for a non-existent
               // image file might be redirected to a 404-page, which would
               // yield the StatusCode "OK", even though the image was not found.
               if ((response.StatusCode == HttpStatusCode.OK ||
                   response.StatusCode == HttpStatusCode.Moved ||
                   response.StatusCode == HttpStatusCode.Redirect) &&
                   response.ContentType.StartsWith("image", StringComparison.OrdinalIgnoreCase))
               {
                   // if the remote file was found, download it
                   using (Stream inputStream = response.GetResponseStream())
                   using (Stream outputStream = File.Create(file))
                   {
                       // Copies in 4096-byte chunks until Read returns 0; File.Create overwrites
                       // any existing file, and a missing PluginImages folder throws into the
                       // catch.
                       byte[] buffer = new byte[4096];
                       int bytesRead;
                       do
                       {
                           bytesRead = inputStream.Read(buffer, 0, buffer.Length);
                           outputStream.Write(buffer, 0, bytesRead);
                       } while (bytesRead != 0);
                   }
               }
               // Callers cannot tell from this value whether a file was actually written.
               return file;
           }
           catch(Exception e){
               RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine + "Exception: " + Environment.NewLine + e.ToString());
               return file;
           }

       }
    }
}

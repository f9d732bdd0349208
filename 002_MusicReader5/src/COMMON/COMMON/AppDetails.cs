/*
 * Registers this install with the user's account by posting device details to a remote endpoint,
 * and supplies the persistent per-install identifier that the registration sends.
 * registerAppWithAccount reads the stored AWS identity id and calls GetUniqueID. It gathers model,
 * manufacturer, device name, OS version, platform, idiom and app version from Xamarin.Essentials
 * and the app, then sends them form-encoded. The outcome is only written to the debug console.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MusicReader5;
using MusicReader_Common.COMMON.UTILS;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;

namespace COMMON.COMMON
{
    class AppDetails
    {

        public static async Task registerAppWithAccount()
        {
            
            // Any exception is logged and swallowed, so a caller awaiting this never sees a
            // failure and gets no result back.
            try
            {
                using (System.Net.Http.HttpClient client = new System.Net.Http.HttpClient())
                {
                    // Defaults to an empty string when no identity id has been stored, and is sent
                    // unchanged either way.
                    string awsID = Settings.getString(Settings.aws_identityId_string, "");
                    
                    string deviceID = GetUniqueID();
                    
                    string accountPassword = "YOUR_ACCOUNT_PASSWORD";
                    // The app version is formatted with the invariant culture, so its text does
                    // not depend on the device's locale.
                    var postData = new Dictionary<string, string>
                    { {"password", accountPassword},
                        {"awsID", awsID },
                        {"deviceID",deviceID },
                        {"model",DeviceInfo.Model },
                        {"manufacturer",DeviceInfo.Manufacturer },
                        {"devicename",DeviceInfo.Name },
                        {"osVersion",DeviceInfo.VersionString },
                        {"platform",DeviceInfo.Platform.ToString() },
                        {"deviceType",DeviceInfo.Idiom.ToString() },
                        { "appVersion",MusicReaderApp.version.ToString(System.Globalization.CultureInfo.InvariantCulture) ?? ""}
                        
                    };
                    
                    
                    var content = new System.Net.Http.FormUrlEncodedContent (postData);

                    var response =await client.PostAsync(FolderConfig.getOutsideURL("https://www.sync-service.example/functions/account/deviceRegistration.php"), content);



                    // The status code is not inspected; whatever body the server returns is
                    // logged.
                    var responseString = await response.Content.ReadAsStringAsync();
                    
                    DebugPrinter.printToConsole("App Registration:" + responseString);
                }

            }
            catch (Exception e)
            {
                DebugPrinter.printToConsole("Cant' Register App:"+e);
            }
        }

        /// <summary>
        /// The id is generated once and kept in app preferences, so repeat calls and later launches
        /// return the same value until those preferences are cleared.
        /// </summary>
        public static string GetUniqueID()
        {
            string uniqueIdentifier = Preferences.Get("appUniqueIdentifier", string.Empty);

            if (string.IsNullOrEmpty(uniqueIdentifier))
            {
                uniqueIdentifier = Guid.NewGuid().ToString(); // Generate a new unique ID
                Preferences.Set("appUniqueIdentifier", uniqueIdentifier); // Store it in preferences
            }

            return uniqueIdentifier;
        }



   

    }


}

/*
 * Holds one folder's files and folder names and serializes them as a JSON object with a 'files'
 * array of name, size and lastModified entries and a 'folderNames' array of strings.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace COMMON.FUNCTION.CLOUD
{
    class FileFolderList
    {
        private CloudFileInfo[] files;
        private String[] folderNames;
        public FileFolderList(CloudFileInfo[] files, String[] folderNames)     {
            this.files = files;
            this.folderNames = folderNames; 
        }

        /// <summary>
        /// Property names keep their declared lower-case form since no naming settings are passed.
        /// </summary>
        public String getJSON() {
            Dictionary<String, Object[]> result = new Dictionary<string, object[]>();
            result.Add("files",files);   
            result.Add("folderNames",folderNames);
            return  JsonConvert.SerializeObject(result); 
        }
    }
}

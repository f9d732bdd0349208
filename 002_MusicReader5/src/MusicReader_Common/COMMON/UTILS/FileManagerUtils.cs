// Web assets and path forms of the app's files: issue 6 fills it.
using System;
using System.Collections.Generic;
using System.IO;

namespace MusicReader_Common.COMMON.UTILS
{
    public static class FileManagerUtils
    {
        public static byte[] getFileContent(string url)
        {
            throw new NotImplementedException("issue 6: FileManagerUtils.getFileContent");
        }

        public static string getFileContentString(string url)
        {
            throw new NotImplementedException("issue 6: FileManagerUtils.getFileContentString");
        }

        public static string getFileContentBase64(string url)
        {
            throw new NotImplementedException("issue 6: FileManagerUtils.getFileContentBase64");
        }

        public static List<string> getFilePaths(string folder)
        {
            throw new NotImplementedException("issue 6: FileManagerUtils.getFilePaths");
        }

        public static List<string> getFilePathsFromAssets(string folder)
        {
            throw new NotImplementedException("issue 6: FileManagerUtils.getFilePathsFromAssets");
        }

        public static Stream openFileFromAssets(string path)
        {
            throw new NotImplementedException("issue 6: FileManagerUtils.openFileFromAssets");
        }

        public static string convertToLocal(string path)
        {
            throw new NotImplementedException("issue 6: FileManagerUtils.convertToLocal");
        }

        public static string convertToRemote(string path)
        {
            throw new NotImplementedException("issue 6: FileManagerUtils.convertToRemote");
        }

        public static byte[] ReadToEnd(Stream stream)
        {
            throw new NotImplementedException("issue 6: FileManagerUtils.ReadToEnd");
        }
    }
}

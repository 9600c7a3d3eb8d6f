using System;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Security.AccessControl;
using System.Security.Principal;

namespace zaltania.VeraControllerLib
{
    public class Common
    {
        /// <summary>
        /// Converts degrees to radians, for example 90 times this gives about 1.5708.
        /// </summary>
        private const double PiDiv180 = Math.PI / 180;

        public static string DataPath
        {
            get
            {
                return "";
            }
        }

        public static string GetLiveClientId()
        {
            return "YOUR_LIVE_CLIENT_ID";
        }

        #region Image Rotation
        /// <summary>
        /// Returns the factor that makes a rectangle rotated by the given degrees fit inside the
        /// unrotated one. For 0 degrees it is 1; for a 100 by 100 square at 45 degrees it is about
        /// 0.707. A pixelWidth of zero makes the angle divisions infinite.
        /// </summary>
        private static double CalculateConstraintScale(double rotation, int pixelWidth, int pixelHeight)
        {
            double rotationInRad = rotation * PiDiv180;

            // Half width & heights.
            double halfWidth = pixelWidth / 2.0;
            double halfHeight = pixelHeight / 2.0;

            //P1 = the left midpoint
            //P2 = the top midpoint

            //Length P1 to center.
            double lc = Math.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight);
            //Angle between P1 and Center
            double Ang1 = Math.Atan(halfHeight / halfWidth);
            //Angle between P2 and Center
            double Ang2 = Math.Atan(halfHeight / -halfWidth);

            //Get the four edges
            Ang2 += rotationInRad;
            Ang1 += rotationInRad;

            // Absolute values fold every rotation into one quadrant, so the projected half extents
            // are positive.
            double x2 = Math.Abs(lc * Math.Cos(Ang1));
            double y2 = Math.Abs(lc * Math.Sin(Ang1));
            double xfake = Math.Abs(lc * Math.Cos(Ang2));
            double yfake = Math.Abs(lc * Math.Sin(Ang2));

            // Of the two corner diagonals, the one reaching further out on each axis sets the
            // bounding box.
            x2 = Math.Max(x2, xfake);
            y2 = Math.Max(y2, yfake);

            double xDiff = x2 - halfWidth;
            double yDiff = y2 - halfHeight;

            // Scales by whichever axis overshoots its half size the most, so both axes end up
            // inside.
            if (xDiff > yDiff)
            {
                //The x side requires more scale, then let it take the whole edge.
                return halfWidth / x2;
            }
            else
            {
                return halfHeight / y2;
            }
        }
        #endregion

        #region File Utility 

        /// <summary>
        /// Creates permissions necessary to change directories no matter which service the code is being called from.
        /// </summary>
        /// <param name="DirectoryPath"></param>
        public static void CreateDirectory(String DirectoryPath)
        {
            // An existing folder is left alone and its permissions are not changed.
            if (!Directory.Exists(DirectoryPath))
            {
                DirectorySecurity ds = new DirectorySecurity();
                InheritanceFlags inheritFlags = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit;
                SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.CreatorOwnerSid, null);
                // Full control for the folder's creator owner, not for every user.
                ds.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.FullControl, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow));
                // Same rule passed only to child folders and files, so the service that creates
                // one has full control of it.
                ds.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.FullControl, inheritFlags, PropagationFlags.InheritOnly, AccessControlType.Allow));
                Directory.CreateDirectory(DirectoryPath, ds);
            } 
        }


        public static string WriteFile(Stream file, string fileName)
        {
            // Rewinds so the whole stream is read whatever position an earlier caller left it at.
            file.Position = 0;

            Byte[] buffer = new Byte[file.Length];


            // A single Read call may return fewer bytes than requested, and the count it returns
            // is not checked; the length cast to int limits this to streams under 2 GB.
            file.Read(buffer, 0, (int)file.Length);
            return WriteFile(buffer, fileName);
        }

       public static string WriteFile(byte[] buffer, string fileName)
        {
            // Nothing is written; only the name is handed back to the caller.
            return fileName;
        }

        public static byte[] LoadFileFromDisk(string filename)
        {
            return null;
        }

        public static void ClearStorage()
        {
        }

        public static void DeleteFile(string filename)
        {
        }

        protected static bool IncreaseIsolatedStorageSpace(long quotaSizeDemand)
        {
            IsolatedStorageFile.GetUserStoreForApplication().Dispose();

            return false;
        }

        public static bool FileExistsInStorage(string fileName, bool checkSize)
        {
            return false;
        }

        public static string[] GetFilesInStorage(string directoryName)
        {
            return null;
        }

        public static void DeleteDirectory(string directoryName)
        {
            // Throws if the folder does not exist or still holds files.
            using (IsolatedStorageFile isolatedStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                isolatedStore.DeleteDirectory(directoryName);
            }
        }
        #endregion


        public static String Encrypt(String toEncrypt, String key, bool useHashing)
        {
            return toEncrypt;
        }

        public static String Decrypt(String toDecrypt, String key, bool useHashing)
        {
            return toDecrypt;
        }
    }
}

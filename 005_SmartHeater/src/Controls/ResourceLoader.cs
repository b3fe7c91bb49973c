using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SmartHeater
{
    /// <summary>
    /// Names of the app's image resources. A resource is named by its base name and extension,
    /// e.g. ("DeleteIcon", "svg") gives "DeleteIcon.svg".
    /// </summary>
    public static class ResourceLoader
    {
        public const string DefaultExtension = "svg";

        /// <summary>
        /// The file name of the resource: its name with the extension. An embedded resource of
        /// that name in the app's assembly is given by its full manifest name.
        /// </summary>
        public static string GetResourcePath(string name, string extension = DefaultExtension)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("A resource needs a name.", nameof(name));

            var fileName = string.IsNullOrEmpty(extension) || name.EndsWith("." + extension, StringComparison.OrdinalIgnoreCase)
                ? name
                : name + "." + extension;

            var embedded = typeof(ResourceLoader).GetTypeInfo().Assembly.GetManifestResourceNames()
                .FirstOrDefault(resource => resource.EndsWith("." + fileName, StringComparison.OrdinalIgnoreCase));

            return embedded ?? fileName;
        }

        /// <summary>
        /// The embedded resource's stream, or null when the app's assembly does not embed it.
        /// </summary>
        public static Stream GetResourceStream(string resourcePath)
        {
            if (string.IsNullOrEmpty(resourcePath))
                return null;
            return typeof(ResourceLoader).GetTypeInfo().Assembly.GetManifestResourceStream(resourcePath);
        }

        /// <summary>
        /// The bare file name of a resource path ("SmartHeater.Resources.DeleteIcon.svg" gives
        /// "DeleteIcon.svg"), as a platform image source would name it.
        /// </summary>
        public static string GetFileName(string resourcePath)
        {
            if (string.IsNullOrEmpty(resourcePath))
                return resourcePath;

            var parts = resourcePath.Split('.');
            return parts.Length <= 2 ? resourcePath : parts[parts.Length - 2] + "." + parts[parts.Length - 1];
        }
    }
}

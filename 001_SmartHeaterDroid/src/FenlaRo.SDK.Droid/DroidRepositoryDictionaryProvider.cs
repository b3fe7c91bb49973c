using System.Collections.Generic;
using System.IO;
using FenlaRo.SDK.Contracts;
using Newtonsoft.Json;

namespace FenlaRo.SDK.Droid
{
    /// <summary>
    /// Keeps each model's dictionary as a JSON file in the app's files folder, so that it survives a restart.
    /// </summary>
    public class DroidRepositoryDictionaryProvider : IRepositoryDictionaryProvider
    {
        static readonly object Gate = new object();

        // Lists that a model's constructor fills are replaced, not added to.
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

        static string PathOf<TModel>() =>
            Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, typeof(TModel).FullName + ".json");

        public Dictionary<string, TModel> GetDictionary<TModel>()
        {
            lock (Gate)
                return File.Exists(PathOf<TModel>())
                    ? JsonConvert.DeserializeObject<Dictionary<string, TModel>>(File.ReadAllText(PathOf<TModel>()), Settings)
                    : new Dictionary<string, TModel>();
        }

        public void SetDictionary<TModel>(Dictionary<string, TModel> dictionary)
        {
            // Written beside the file and moved over it, so that an app stopped while writing keeps the last store.
            lock (Gate)
            {
                File.WriteAllText(PathOf<TModel>() + ".new", JsonConvert.SerializeObject(dictionary));
                File.Move(PathOf<TModel>() + ".new", PathOf<TModel>(), true);
            }
        }

        public void ClearDictionary<TModel>()
        {
            lock (Gate)
                File.Delete(PathOf<TModel>());
        }
    }
}

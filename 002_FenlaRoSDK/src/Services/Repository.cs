/*
 * Keeps one model type in an in-memory dictionary keyed by Id and writes that whole dictionary
 * back to a storage provider after each change. The dictionary is fetched from the provider once
 * in the constructor, and every later read and write uses that same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenlaRo.SDK.Contracts;
using System.Linq.Expressions;

namespace FenlaRo.SDK.Services
{
    public class Repository<TModel> : IRepository<TModel> where TModel : RepositoryModel, new()
    {
        private readonly IRepositoryDictionaryProvider _storageProvider;
        private readonly Dictionary<string, TModel> _dictionary;

        public Repository(IRepositoryDictionaryProvider storageProvider)
        {
            this._storageProvider = storageProvider;
            this._dictionary = _storageProvider.GetDictionary<TModel>();
        }

        /// <summary>
        /// Does nothing; storage needs no table set-up.
        /// </summary>
        public void CreateTable() { }

        public void Update(TModel entity)
        {
            // Update and Insert behave the same: both add or replace by Id, storing the result of
            // ObjectHelper.CopyObject rather than the passed instance.
            var entityCopy = ObjectHelper.CopyObject<TModel>(entity);
            this._dictionary[entity.Id] = entityCopy;
            _storageProvider.SetDictionary(this._dictionary);
        }

        public void Insert(TModel entity)
        {
            var entityCopy = ObjectHelper.CopyObject<TModel>(entity);
            this._dictionary[entity.Id] = entityCopy;
            _storageProvider.SetDictionary(this._dictionary);
        }

        public void Delete(TModel entity)
        {
            this._dictionary.Remove(entity.Id);
            _storageProvider.SetDictionary(this._dictionary);
        }

        public void DeleteAll()
        {
            this._dictionary.Clear();
            _storageProvider.SetDictionary(this._dictionary);
        }

        public IEnumerable<TModel> GetItems()
        {
            // Collects the values into a new list, so later changes to the dictionary do not alter
            // the returned sequence.
            var resultEntities = new List<TModel>();
            foreach (var entity in this._dictionary.Values)
            {
                resultEntities.Add(entity);
            }

            return resultEntities.AsEnumerable();
        }

        public TModel GetItemById(string id)
        {
            if (this._dictionary.ContainsKey(id))
            {
                // Returns the stored instance itself, not a copy; a missing id gives null.
                return this._dictionary[id];
            }

            return default(TModel);
        }

        public int GetCount()
        {
            return this._dictionary.Count;
        }

        public IEnumerable<TModel> GetItems(Expression<Func<TModel, bool>> predExpr)
        {
            // Lazy over the live Values; enumerate before the next write, since Dictionary
            // enumeration throws once the dictionary changes.
            return this._dictionary.Values.Where(predExpr.Compile());
        }

        public void CleanUpCache()
        {
            this._dictionary.Clear();
            // Clears through ClearDictionary instead of saving the emptied dictionary with
            // SetDictionary.
            _storageProvider.ClearDictionary<TModel>();
        }
    }
}

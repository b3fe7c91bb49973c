/*
 * Storage contracts: a string-keyed dictionary for each model type, and a generic repository of
 * RepositoryModel subclasses with table creation, CRUD, lookup by string id, predicate queries,
 * count and cache cleanup.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace FenlaRo.SDK.Contracts
{
	public interface IRepositoryDictionaryProvider
    {
        void SetDictionary<TModel>(Dictionary<string, TModel> dictionary);
        Dictionary<string, TModel> GetDictionary<TModel>();
        void ClearDictionary<TModel>();
    }

    public interface IRepository<TModel>
    where TModel : RepositoryModel, new()
    {
        void CreateTable();
        void Update(TModel entity);
        void Insert(TModel entity);
        void Delete(TModel entity);
        void DeleteAll();
        IEnumerable<TModel> GetItems();
        TModel GetItemById(string id);
        IEnumerable<TModel> GetItems(System.Linq.Expressions.Expression<Func<TModel, bool>> predExpr);
        int GetCount();
        void CleanUpCache(); 
    }
}

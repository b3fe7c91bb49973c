/*
 * Declares the awaitable repository operations for one model type. The model must derive from
 * RepositoryModel and have a parameterless constructor, and items are found by string id.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace FenlaRo.SDK.Contracts
{
    /// <summary>
    /// Awaitable form of <see cref="IRepository{TModel}"/>.
    /// </summary>
    public interface IAsyncRepository<TModel>
        where TModel : RepositoryModel, new()
    {
        Task UpdateAsync(TModel entity);
        Task InsertAsync(TModel entity);
        Task DeleteAsync(TModel entity);
        Task DeleteAllAsync();
        Task<IEnumerable<TModel>> GetItemsAsync();
        Task<TModel> GetItemByIdAsync(string id);
        Task<int> GetCountAsync();
        /// <summary>
        /// The filter arrives as an expression tree rather than a compiled delegate.
        /// </summary>
        Task<IEnumerable<TModel>> GetItemsAsync(Expression<Func<TModel, bool>> predExpr);
        Task CleanUpCache();
    }
}

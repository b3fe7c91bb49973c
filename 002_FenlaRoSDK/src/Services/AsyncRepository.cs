/*
 * Wraps a synchronous repository so that each operation runs on a thread-pool task after awaiting
 * a shared initialization task. Every call locks on the wrapped repository instance itself.
 * Operations made through this wrapper therefore run one at a time against it, and so does any
 * other code that locks the same instance. Query results come straight back from the inner
 * repository.
 */
using FenlaRo.SDK.Contracts;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace FenlaRo.SDK.Services
{

    public class AsyncRepository<TModel> : IAsyncRepository<TModel>
        where TModel : RepositoryModel, new()
    {
		readonly IRepository<TModel> _repo;

		/// <summary>
		/// Created once in the constructor and awaited by every operation, so any initialization
		/// work finishes before the first repository call.
		/// </summary>
		readonly Task _initializationTask;

        public AsyncRepository (IRepository<TModel> repo)
        {
            _repo = repo;
			// Starting initialization here means callers never have to call InitializeAsync
			// themselves before using the repository.
			_initializationTask = InitializeAsync();
        }

        public Task InitializeAsync ()
        {
            // Returns an already-completed task, so awaiting it in each operation adds no delay.
            return Task.FromResult(true);
        }

        public async Task UpdateAsync (TModel entity)
        {
            await _initializationTask;
            await Task.Run (() => {
                // The lock on the shared repository object serializes the inner calls, which
                // otherwise could run at once on several thread-pool threads.
                lock (_repo) {
                    _repo.Update (entity);
                }
            });
        }

        public async Task InsertAsync (TModel entity)
        {
            await _initializationTask;
            await Task.Run (() => {
                lock (_repo) {
                    _repo.Insert (entity);
                }
            });
        }

        public async Task DeleteAsync (TModel entity)
        {
            await _initializationTask;
            await Task.Run (() => {
                lock (_repo) {
                    _repo.Delete (entity);
                }
            });
        }

        public async Task DeleteAllAsync()
        {
            await _initializationTask;
            await Task.Run(() =>
            {
                lock (_repo)
                {
                    _repo.DeleteAll();
                }
            });
        }

        public async Task<IEnumerable<TModel>> GetItemsAsync ()
        {
            await _initializationTask;
            // The lock is released as soon as GetItems returns. If that is a deferred sequence,
            // the caller enumerates it outside the lock.
            return await Task.Run (() => {
                lock (_repo) {
                    return _repo.GetItems ();
                }
            });
        }

        public async Task<TModel> GetItemByIdAsync (string id)
        {
            await _initializationTask;
            return await Task.Run (() => {
                lock (_repo) {
                    return _repo.GetItemById (id);
                }
            });
        }

        public async Task<int> GetCountAsync()
        {
            await _initializationTask;
            return await Task.Run(() => {
                lock (_repo) {
                    return _repo.GetCount ();
                }
            });
        }

        public async Task<IEnumerable<TModel>> GetItemsAsync(Expression<Func<TModel, bool>> predExpr)
        {
            await _initializationTask;
            return await Task.Run(() => {
                lock (_repo) {
                    // The expression is passed through unchanged, and how it is evaluated is left
                    // to the inner repository.
                    return _repo.GetItems(predExpr);
                }
            });
        }

        public async Task CleanUpCache()
        {
            await _initializationTask;
            await Task.Run(() =>
            {
                lock (_repo)
                {
                    _repo.CleanUpCache();
                }
            });
        }
    }
}

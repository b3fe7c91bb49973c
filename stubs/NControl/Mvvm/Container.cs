// Replacement of NControl.Mvvm written for this project (the package is not served by the registry): the container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace NControl.Mvvm
{
    /// <summary>
    /// The app's dependency container. A registration replaces an earlier one of the same service. Concrete
    /// classes that are not registered (view models, views) are created anew on each Resolve, their
    /// constructor arguments resolved from the container (the constructor with most parameters is used).
    /// </summary>
    public static class Container
    {
        static readonly Dictionary<Type, Func<object>> _registrations = new Dictionary<Type, Func<object>>();

        /// <summary>Each Resolve of TService creates a new TImplementation.</summary>
        public static void Register<TService, TImplementation>()
            where TService : class
            where TImplementation : class, TService
        {
            Add(typeof(TService), () => Create(typeof(TImplementation)));
        }

        /// <summary>Every Resolve of TService returns the given instance.</summary>
        public static void Register<TService, TImplementation>(TImplementation instance)
            where TService : class
            where TImplementation : class, TService
        {
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));
            Add(typeof(TService), () => instance);
        }

        /// <summary>TImplementation is created at the first Resolve of TService and returned from then on.</summary>
        public static void RegisterSingleton<TService, TImplementation>()
            where TService : class
            where TImplementation : class, TService
        {
            var instance = new Lazy<object>(() => Create(typeof(TImplementation)));
            Add(typeof(TService), () => instance.Value);
        }

        public static TService Resolve<TService>() where TService : class
        {
            return (TService)Resolve(typeof(TService));
        }

        public static object Resolve(Type serviceType)
        {
            Func<object> factory;
            lock (_registrations)
                _registrations.TryGetValue(serviceType, out factory);

            if (factory != null)
                return factory();

            if (serviceType.IsClass && !serviceType.IsAbstract && !serviceType.ContainsGenericParameters)
                return Create(serviceType);

            throw new InvalidOperationException($"Nothing is registered in the container for {serviceType.FullName}.");
        }

        static void Add(Type serviceType, Func<object> factory)
        {
            lock (_registrations)
                _registrations[serviceType] = factory;
        }

        static object Create(Type type)
        {
            var constructor = type.GetTypeInfo().DeclaredConstructors
                .Where(c => c.IsPublic && !c.IsStatic)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault()
                ?? throw new InvalidOperationException($"{type.FullName} has no public constructor.");

            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}

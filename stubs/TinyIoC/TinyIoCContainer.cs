// Replacement for the TinyIoC container (not served by NuGet): only the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TinyIoC
{
    public class TinyIoCContainer
    {
        public sealed class RegisterOptions
        {
            internal Type Implementation;
            internal bool Singleton = true;
            internal object Instance;

            public RegisterOptions AsSingleton()
            {
                Singleton = true;
                return this;
            }

            public RegisterOptions AsMultiInstance()
            {
                Singleton = false;
                return this;
            }
        }

        private readonly Dictionary<Type, RegisterOptions> _registrations = new Dictionary<Type, RegisterOptions>();

        public RegisterOptions Register<RegisterType, RegisterImplementation>()
            where RegisterType : class
            where RegisterImplementation : class, RegisterType
        {
            lock (_registrations)
            {
                var options = new RegisterOptions { Implementation = typeof(RegisterImplementation) };
                _registrations[typeof(RegisterType)] = options;
                return options;
            }
        }

        public T Resolve<T>() where T : class
        {
            return (T)Resolve(typeof(T));
        }

        private object Resolve(Type type)
        {
            lock (_registrations)
            {
                RegisterOptions options;
                if (!_registrations.TryGetValue(type, out options))
                {
                    // An unregistered type throws InvalidOperationException in this stub, unlike
                    // TinyIoC, which builds an unregistered concrete class itself and reports
                    // failures with its own resolution exception.
                    throw new InvalidOperationException("Unable to resolve type: " + type.FullName);
                }
                if (options.Instance != null)
                {
                    return options.Instance;
                }
                var instance = Construct(options.Implementation);
                if (options.Singleton)
                {
                    options.Instance = instance;
                }
                return instance;
            }
        }

        /// <summary>
        /// Builds through the constructor with the most parameters that are all registered.
        /// </summary>
        private object Construct(Type implementation)
        {
            var constructor = implementation.GetConstructors()
                .Where(c => c.GetParameters().All(p => _registrations.ContainsKey(p.ParameterType)))
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
            {
                throw new InvalidOperationException("No resolvable constructor on type: " + implementation.FullName);
            }
            return constructor.Invoke(constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
        }
    }
}

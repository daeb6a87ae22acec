/*
 * Carries an exception as plain serializable fields so it can be rebuilt and rethrown elsewhere.
 * ExcType stores a type's full name and coerces anything outside the ServerException hierarchy to
 * ProgrammerException. On read, it looks the name up in a cache of ServerException subclasses
 * built once from every loaded assembly. Throw then calls that type's string constructor with
 * Message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WeltaVan
{
    [Serializable]
    public class Error
    {
        public string Id;
        public string Message;
        public string TypeName;

        private static Dictionary<string, Type> Exceptions;
        private static List<bool> LockExceptions = new List<bool>();
        private static void InitializeCache()
        {
            // The null check sits inside the lock so concurrent first callers build the table only
            // once. Assemblies loaded after that are never scanned.
            lock(LockExceptions)
            {
                if(Exceptions != null)
                    return;
                    
                var exceptions = new Dictionary<string, Type>();
                var allExceptions =
                    from assembly in AppDomain.CurrentDomain.GetAssemblies()
                    from type in assembly.GetTypes()
                    where type.IsSubclassOf(typeof(ServerException))
                    select type;
                foreach(var type in allExceptions)
                {
                    // Keyed by full type name, so two loaded types with the same full name would
                    // make Add throw.
                    exceptions.Add(type.ToString(), type);
                }
                Exceptions = exceptions;
            }
        }

        public Type ExcType
        {
            get
            {
                InitializeCache();
                // IsSubclassOf excludes ServerException itself, so a TypeName assigned directly
                // that names it, or any unknown name, throws KeyNotFoundException.
                return Exceptions[TypeName];
            }

            set
            {
                if(!value.IsSubclassOf(typeof(ServerException)))
                {
                    // For example, typeof(ServerException) or typeof(ArgumentException) is both
                    // stored as ProgrammerException.
                    value = typeof(ProgrammerException);
                }
                TypeName = value.ToString();
            }
        }
        public void Throw()
        {
            var constructor = ExcType.GetConstructor(new Type[] {typeof(string)});
            throw (Exception)constructor.Invoke(new object[] {Message});
        }
    }

    public class ServerException : ApplicationException
    {
        public ServerException(string message)
            : base(message)
        { }
    }

    public class InvalidRequestException : ServerException
    {
        public InvalidRequestException(string message)
            : base(message)
        { }
    }

    public class ProgrammerException : ServerException
    {
        public ProgrammerException(string message)
            : base(message)
        { }
    }
}

/*
 * Finds, by reflection over every assembly loaded in the current domain, the types or the public
 * methods that carry attribute T, including attributes inherited through base types. Both queries
 * are lazy, so the scan runs again each time the result is enumerated and sees only the assemblies
 * loaded by then.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace WeltaVan
{
    public static class Attributes
	{
		public static IEnumerable<Type> Classes<T>()
		{
			return	from    assembly in AppDomain.CurrentDomain.GetAssemblies()
					let     assemblyTypes = assembly.GetTypes()
					from    type in assemblyTypes
					select	new { assembly, type }
					into    candidate
					let     attributes = candidate.type.GetCustomAttributes(typeof(T), true)
					where   attributes != null && attributes.Length > 0
					select  candidate.type;
		}
		
		public static IEnumerable<MethodInfo> Methods<T>()
		{
            var methods =
            from assembly in AppDomain.CurrentDomain.GetAssemblies()
            from type in assembly.GetTypes()
            from method in type.GetMethods()
            select new { assembly, method }
            into candidate
            let attributes = candidate.method.GetCustomAttributes(typeof(T), true)
            where attributes != null && attributes.Length > 0
            select candidate.method;

            return methods;
		}
	}
}

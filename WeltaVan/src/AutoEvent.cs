/*
 * Turns methods marked with a given attribute into a single callable. AllActions combines them
 * into one multicast delegate; AllFuncs builds a function whose result calls each method in turn.
 * Every marked method must be static and match the delegate signature, or binding throws.
 */
using System;
using System.Collections.Generic;

namespace WeltaVan
{
    [AttributeUsage(AttributeTargets.Method)]
    public class AutoEvent : Attribute
    {
        static public Action<Arg> AllActions<Arg, T>() where T : Attribute
        {
            Action<Arg> subscribers = null;

            foreach (var method in Attributes.Methods<T>())
                subscribers += (Action<Arg>)Delegate.CreateDelegate(typeof(Action<Arg>), method, true) ;

            if (subscribers == null)
            {
                // The empty delegate lets callers invoke the result without a null check.
                subscribers = arg => { };
            }

            return subscribers;
        }

        static IEnumerable<Ret> CallAll<Arg, Ret>(List<Func<Arg, Ret>> funcs, Arg arg)            
        {
            foreach (var func in funcs)
            {
                yield return func(arg);
            }
        }
        static public Func<Arg, IEnumerable<Ret>> AllFuncs<Ret, Arg, T>() where T : Attribute
        {
            var funcs = new List<Func<Arg, Ret>>();

            foreach (var method in Attributes.Methods<T>())
            {                
                funcs.Add((Func<Arg, Ret>)Delegate.CreateDelegate(typeof(Func<Arg, Ret>), method, true));
            }

            // Nothing runs until the returned sequence is enumerated, and each enumeration calls
            // every method again.
            return arg => CallAll(funcs, arg);
        }
    }
}

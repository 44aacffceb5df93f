/*
 * Entry point for faked results. Select and Method build binders from expressions, and those
 * binders register generator functions here keyed by URI. GetResult looks a URI up and runs its
 * generator.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using Valrinor.Base;

namespace Valrinor.SDK.Mock
{
    public sealed class NZMock
    {
        public static NZMockSelector<T> Select <T> ()
            where T : NZObject<string, object>
        {
            return new NZMockSelector<T>();
        }

        /// <summary>
        /// Only the called method is taken from the lambda body, and its arguments are never
        /// evaluated, so one mock covers every call to that method.
        /// </summary>
        public static NZBoundMethod<TReturn> Method <TReturn> (Expression<Func<NZResult<TReturn>>> methodLambda)
        {
            var methodCall = methodLambda.Body as MethodCallExpression;
            if (methodCall == null)
                throw new ArgumentException(string.Format(
                    "Expression '{0}' refers to a property, not a method.",  methodLambda.ToString()));
            return new NZBoundMethod<TReturn>(methodCall.Method);
        }

        #region Stub

        private static Dictionary<string, Func<NZResult<object>>> mocks { get; set; }

        /// <summary>
        /// Replaces the table and discards every earlier registration. Register needs the table to
        /// exist, so Initialize or a GetResult call must come first.
        /// </summary>
        public static void Initialize ()
        {
            mocks = new Dictionary<string, Func<NZResult<object>>>();
        }

        internal static void Register (string uri, Func<object> value)
        {
            NZDebug.Debug("NZMock::Register : " + uri);
            // The value function runs again on each lookup, and the result's other fields keep
            // their defaults. Registering the same URI again replaces the entry.
            mocks[uri] = () => {
                NZResult<object> result = new NZResult<object>();
                result.content = value();
                return result;
            };
        }

        internal static void Register (string uri, Func<NZResult<object>> value)
        {
            NZDebug.Debug("NZMock::Register : " + uri);
            mocks[uri] = value;
        }

        internal static NZResult<object> GetResult (string uri)
        {
            if (mocks == null) Initialize();
            NZDebug.Verbose("NZMock::GetResult : " + uri + " / " + mocks.ContainsKey(uri));
            // An unregistered URI gives null rather than a result.
            if (!mocks.ContainsKey(uri)) return null;
            else return mocks[uri]();
        }

        #endregion
    }
}

/*
 * Builds mock registrations from expression lambdas. A property binder turns the chosen property
 * into a URI and registers a fixed or generated value for it. A method binder does the same for a
 * method and adds optional code and description generators. The registered closures read the
 * binder's generator fields when NZMock runs them, not when they are registered, so changing a
 * binder later changes what the mock returns.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

using Valrinor.Base;

namespace Valrinor.SDK.Mock
{
    public sealed class NZMockSelector <T>
    {
        #region Methods

        /// <summary>
        /// Accepts only a lambda whose body is a property access on T or on a base of T, such as x
        /// =&gt; x.name. Method calls, fields and properties of unrelated types throw
        /// ArgumentException.
        /// </summary>
        public NZBoundProperty<T, TProperty> Property<TProperty> (Expression<Func<T, TProperty>> propertyLambda)
        {
            Type type = typeof(T);

            var member = propertyLambda.Body as MemberExpression;
            if (member == null)
                throw new ArgumentException(string.Format(
                    "Expression '{0}' refers to a method, not a property.",  propertyLambda.ToString()));
        
            var propInfo = member.Member as PropertyInfo;
            if (propInfo == null)
                throw new ArgumentException(string.Format(
                    "Expression '{0}' refers to a field, not a property.",  propertyLambda.ToString()));
        
            if (type != propInfo.ReflectedType &&
                !type.IsSubclassOf(propInfo.ReflectedType))
                throw new ArgumentException(string.Format(
                    "Expresion '{0}' refers to a property that is not from type {1}.", propertyLambda.ToString(), type));

            return new NZBoundProperty<T, TProperty>(propInfo);
        }

        #endregion
    }

    public sealed class NZBoundProperty <T, TProperty>
    {
        #region constructor

        public NZBoundProperty (PropertyInfo property)
        {
            this.property = property;
        }

        #endregion

        #region PrivateProperties

        private PropertyInfo property { get; set; }
        private Func<TProperty> generator { get; set; }

        #endregion

        #region Properties

        public string uri {
            get {
                string name = this.property.Name;
                if (name.StartsWith("is"))
                    return "Valrinor://" + typeof(T).Name.Substring(2) + "." + name;
                else
                    return "Valrinor://" + typeof(T).Name.Substring(2) + ".get" + name.Substring(0, 1).ToUpper() + name.Substring(1);
            }
        }

        #endregion
        
        #region Methods

        public void Should(Func<TProperty> value)
        {
            this.generator = value;
            Register();
        }

        /// <summary>
        /// The value is captured once, so every lookup returns the same object. The Func overload
        /// runs again on each lookup instead.
        /// </summary>
        public void Should(TProperty value)
        {
            this.generator = () => value;
            Register();
        }

        private void Register ()
        {
            // The lambda reads this.generator when it runs, so a later Should also changes the
            // entry that is already stored.
            NZMock.Register(this.uri, () => this.generator());
        }

        #endregion
    }

    public sealed class NZBoundMethod <TReturn>
    {
        #region constructor

        public NZBoundMethod (MethodInfo method)
        {
            this.method = method;
        }

        #endregion

        #region PrivateProperties

        private MethodInfo method { get; set; }

        private Func<int> codeGenerator { get; set; }
        private Func<string> descriptionGenerator { get; set; }
        private Func<TReturn> contentGenerator { get; set; }

        #endregion

        #region Properties

        public string uri {
            get {
                return "Valrinor://" + this.method.DeclaringType.Name.Substring(2) + "." + this.method.Name.Substring(0, 1).ToLower() + this.method.Name.Substring(1);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Code and Description return the binder for chaining, as in
        /// .Code(1).Description("x").Should(value). They also work after Should, because the stored
        /// closure reads these fields at lookup time.
        /// </summary>
        public NZBoundMethod<TReturn> Code (Func<int> value)
        {
            this.codeGenerator = value;
            return this;
        }

        public NZBoundMethod<TReturn> Code (int value)
        {
            this.codeGenerator = () => value;
            return this;
        }

        public NZBoundMethod<TReturn> Description (Func<string> value)
        {
            this.descriptionGenerator = value;
            return this;
        }

        public NZBoundMethod<TReturn> Description (string value)
        {
            this.descriptionGenerator = () => value;
            return this;
        }
        
        public void Should (Func<TReturn> value)
        {
            this.contentGenerator = value;
            Register();
        }

        public void Should (TReturn value)
        {
            this.contentGenerator = () => value;
            Register();
        }

        /// <summary>
        /// Clears any content set earlier. Register then fills in default(TReturn), so the mock
        /// returns null content for reference types.
        /// </summary>
        public void WithoutContent ()
        {
            this.contentGenerator = null;
            Register();
        }

        private void Register ()
        {
            // Parts left unset default to Success, an empty description and default(TReturn)
            // content.
            if (this.codeGenerator == null)
                this.codeGenerator = () => NZResult.NZResultCode.Success;
            if (this.descriptionGenerator == null)
                this.descriptionGenerator = () => "";
            if (this.contentGenerator == null)
                this.contentGenerator = () => default(TReturn);

            NZMock.Register(this.uri, () => {
                NZResult<object> result = new NZResult<object>();
                result.code = this.codeGenerator();
                result.description = this.descriptionGenerator();
                result.content = this.contentGenerator();
                return result;
            });
        }

        #endregion
    }
}

/*
 * Routes SDK requests to classes in the implementation assemblies by reflection, using a request
 * URI whose host reads as "Class.member". Create must be called first. Initialize records the
 * assemblies to search, loads shared data, wires the NZPlatform logging hooks, signals INITIALIZE
 * and spawns a persistent GameObject that relays UPDATE and QUIT lifecycle events.
 * AsynchronousRequest answers from NZMock when a mock result exists and otherwise hands off to
 * DispatchedJob. DispatchedJob resolves a type and then a method or property, converts the request
 * dictionary into arguments, invokes the member and reports back through the callback, often via
 * delegates built by CreateAction1 or CreateAction2. RegisterNotiHandler bridges a fixed set of
 * notification URIs to listener registrations.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using Valrinor.SDK.Mock;
using UnityEngine;
using ValrinorImpl.Internal;
using Valrinor.Base;
using ValrinorImpl.SDK;

namespace Valrinor.SDK.Internal {
    /// <summary>
    /// Implements IRequestable by running requests in-process. The assembly list is static and
    /// shared by every instance, so the most recent Create call decides what all instances search.
    /// </summary>
    internal sealed class InterfaceBrokerNative: IRequestable
    {
        private static InterfaceBrokerDummy mockupImpl = new InterfaceBrokerDummy();

        private static System.Reflection.Assembly implAssembly { get; set; }
        private static System.Reflection.Assembly lorraVioAssembly { get; set; }
        /// <summary>
        /// Sets the search order for DispatchedJob: implAssembly first, then lorraVioAssembly. A
        /// null entry is kept here and skipped at lookup time.
        /// </summary>
        private static List<System.Reflection.Assembly> assemblies { get; set; }

        /// <summary>
        /// Sits on the DontDestroyOnLoad object created in Initialize, so it survives scene
        /// changes. Unity calls Update every frame and OnDisable when the object is disabled or
        /// destroyed, and both are forwarded as lifecycle events.
        /// </summary>
        private class InterfaceBrokerNativeObject: MonoBehaviour {
            private void OnDisable() {
                NZLifecycleListener.Notify(NZLifecycleEvent.QUIT);
            }

            private void Update() {
                NZLifecycleListener.Notify(NZLifecycleEvent.UPDATE);
            }
        }
        public bool isAsyncSupported      {
            get {
                return true;
            }
        }

        public string protocolVersion {
            get {
                return ProtocolVersion.V2;
            }
        }

        /// <summary>
        /// Use this factory instead of the constructor so that Initialize runs. Each call reassigns
        /// the static assemblies and creates another persistent relay GameObject.
        /// </summary>
        public static InterfaceBrokerNative Create() {
            InterfaceBrokerNative v = new InterfaceBrokerNative();
            v.Initialize();
            return v;
        }

        private void Initialize()
        {
            NZDebug.Verbose("InterfaceBrokerNative::Initialize()");
            InterfaceBrokerNative.implAssembly = Assembly.GetAssembly(typeof(ValrinorImpl.Common.NZDebug));
            InterfaceBrokerNative.lorraVioAssembly = Assembly.GetAssembly(typeof(LorraVio.Tag));
            if (InterfaceBrokerNative.implAssembly == null)
                NZDebug.Error("Failed to load 'ValrinorImpl'");
            else
                NZDebug.Verbose("ImplAssembly : " + InterfaceBrokerNative.implAssembly);
            if (InterfaceBrokerNative.lorraVioAssembly == null)
                NZDebug.Error("Failed to load 'LorraVio'");
            else
                NZDebug.Verbose("LorraVioAssembly : " + InterfaceBrokerNative.lorraVioAssembly);
            // Both entries are added even when null, which keeps the implAssembly-first lookup
            // order.
            InterfaceBrokerNative.assemblies = new List<Assembly>();
            InterfaceBrokerNative.assemblies.Add(InterfaceBrokerNative.implAssembly);
            InterfaceBrokerNative.assemblies.Add(InterfaceBrokerNative.lorraVioAssembly);

            string sharedContent = "";
            // Player builds read the JSON through Resources, whose path omits the extension. The
            // editor reads the file straight from disk, relative to the project folder. In a
            // player, a missing asset makes Resources.Load return null, and reading .text then
            // throws.
            if (!UnityEngine.Application.isEditor)
                sharedContent = Resources.Load<TextAsset>("Valrinor/ValrinorSharedData").text;
            else
                sharedContent = System.IO.File.ReadAllText("Assets/Resources/Valrinor/ValrinorSharedData.json");

            // Platform facts and logging delegates are pushed into NZPlatform so that code in the
            // implementation layer logs through NZDebug.
            NZPlatform.SharedData = sharedContent;
            NZPlatform.isEditor = UnityEngine.Application.isEditor;
            NZPlatform.isWindows = (Application.platform == RuntimePlatform.WindowsEditor ||
                                    Application.platform == RuntimePlatform.WindowsPlayer);
            NZPlatform.LogException = (System.Exception e) => { NZDebug.Exception(e); };
            NZPlatform.LogOutput = (string e) => { NZDebug.Verbose(e); };
            NZPlatform.LogDebug = (string e) => { NZDebug.Debug(e); };
            NZPlatform.LogWarning = (string e) => { NZDebug.Warning(e); };
            NZPlatform.LogError = (string e) => { NZDebug.Error(e); };

            // INITIALIZE is signalled before the relay object exists, so listeners see it ahead of
            // any UPDATE.
            NZLifecycleListener.Notify(NZLifecycleEvent.INITIALIZE);
            GameObject interfaceBrokerNativeObject = new GameObject("ValrinorNative");
            GameObject.DontDestroyOnLoad(interfaceBrokerNativeObject);
            interfaceBrokerNativeObject.AddComponent<InterfaceBrokerNativeObject>();
        }

        /// <summary>
        /// When NZMock has a result for the scheme, it is delivered through ctx.Produce and
        /// callback is never invoked. The cast of the mock content to T throws if its type differs.
        /// </summary>
        public void AsynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest req, System.Action<NZRawResult> callback)
        {
            NZResult<object> mockResult = NZMock.GetResult(req.scheme);
            if (mockResult != null) {
                NZDebug.Verbose("MockupResponse : " + ctx.uri);
                ctx.Produce(new NZResult<T> {
                    code = mockResult.code,
                    description = mockResult.description,
                    content = (T)mockResult.content
                });
            }
            else {
                // Any exception raised while resolving or invoking is reported to the caller as an
                // error NZRawResult instead of being propagated. This includes
                // NotImplementedException for an unknown scheme and a host with no dot.
                try {
                    DispatchedJob(req, callback);
                }
                catch (Exception e) {
                    NZDebug.Exception(e);
                    callback(NZRawResult.CreateFromException(e));
                }
            }
        }

        /// <summary>
        /// Splits the scheme host on '.' into a class name and a member name. For example, host
        /// "session.login" gives klass "nzsession" and method "login". Type, method, property and
        /// parameter names are all matched case-insensitively. The first assembly that yields a
        /// matching type plus a matching method or property handles the request.
        /// </summary>
        public void DispatchedJob(NZRawRequest req, Action<NZRawResult> callback) {
            Uri scheme = new Uri(req.scheme);
            string klass = "nz" + scheme.Host.Split('.')[0];
            string method = scheme.Host.Split('.')[1];
            NZDebug.Verbose("SCHEME  : " + klass + "::" + method);
            // Apply spelling convention for invoke method
            foreach (Assembly asm in InterfaceBrokerNative.assemblies)
            {
                // Assemblies that failed to resolve are skipped.
                if (asm == null) {
                    continue;
                }
                // GetTypes lists every type of the assembly on each request. FirstOrDefault keeps
                // the first name match, so types whose names differ only in case resolve to
                // whichever is listed first.
                var type = asm.GetTypes().Where(x => string.Compare(x.Name, klass, true) == 0).FirstOrDefault();
                if (type == null) {
                    continue;
                }
                // Overloads are not told apart: the first public method with a matching name is
                // used, whatever its parameter list.
                var methodInfo = type.GetMethods().Where(x => string.Compare(x.Name, method, true) == 0).FirstOrDefault();
                if (methodInfo != null) {
                    // Arguments are placed by parameter position, and any parameter not named in
                    // req.content stays null.
                    var argumentValues = new object[methodInfo.GetParameters().Length];
                    if (req.content != null)
                    {
                        foreach (var param in req.content)
                        {
                            // Each content key is matched to a parameter by name, and keys with no
                            // matching parameter are logged and ignored.
                            var paramInfo = methodInfo.GetParameters().Where(x => string.Compare(x.Name, param.Key, true) == 0).FirstOrDefault();
                            if (paramInfo == null) {
                                NZDebug.Warning("Missing argument : " + param.Key);
                                continue;
                            }
                            // An enum parameter accepts a single name or a list of names. A list
                            // is joined with commas, which Enum.Parse combines as flags; for
                            // example ["A","B"] becomes "A,B".
                            if (paramInfo.ParameterType.IsEnum) {
                                NZDebug.Verbose("Convert Enum Parameter / TargetType : " + paramInfo.ParameterType.Name);
                                if (param.Value is List<string>) {
                                    var itemString = (List<string>)param.Value;
                                    var joined = String.Join(",", itemString.ToArray());
                                    var converted = System.Enum.Parse(paramInfo.ParameterType, joined);
                                    argumentValues[paramInfo.Position] = converted;
                                }
                                else {
                                    var converted = System.Enum.Parse(paramInfo.ParameterType, param.Value.ToString());
                                    argumentValues[paramInfo.Position] = converted;
                                }
                            }
                            else if (paramInfo.ParameterType.IsSubclassOf(typeof(ValrinorImpl.SDK.NZObject<string, System.Object>))) {
                                // A parameter type deriving from NZObject is built by passing the
                                // raw value to its Dictionary<string, object> constructor.
                                NZDebug.Verbose("NZObject : " + param.Value.GetType().FullName);
                                var ctor = paramInfo.ParameterType.GetConstructor(new Type[] { typeof(Dictionary<string, System.Object>) });
                                argumentValues[paramInfo.Position] = ctor.Invoke(new System.Object[] { param.Value });
                            }
                            else if (paramInfo.ParameterType.IsGenericType 
                                  && paramInfo.ParameterType.GetGenericArguments()[0].IsSubclassOf(typeof(ValrinorImpl.SDK.NZObject<string, System.Object>))) {
                                // For a generic parameter whose first type argument derives from
                                // NZObject, the collection is built item by item. Each element
                                // must be a Dictionary<string, object>; it is wrapped through that
                                // type's constructor and added with the collection's public Add
                                // method.
                                NZDebug.Verbose("List<NZObject>");
                                var list = System.Activator.CreateInstance(paramInfo.ParameterType);
                                foreach (System.Object arg in (System.Collections.IEnumerable)param.Value) {
                                    NZDebug.Verbose(arg.GetType().Name);
                                    NZDebug.Verbose(arg.ToString());
                                    NZDebug.Verbose(paramInfo.ParameterType.GetGenericArguments()[0].FullName);
                                    foreach (var kv in (Dictionary<string, System.Object>)arg) {
                                        NZDebug.Verbose(kv.Key + " : " + kv.Value);
                                    }
                                    list.GetType().InvokeMember(
                                        "Add",
                                        BindingFlags.Public | BindingFlags.Instance
                                        | BindingFlags.InvokeMethod, null, list,
                                        new object[] { Activator.CreateInstance(paramInfo.ParameterType.GetGenericArguments()[0], new object[] { arg })});
                                }
                                argumentValues[paramInfo.Position] = Convert.ChangeType(list, paramInfo.ParameterType);
                            }
                            else {
                                // Any other value is passed through unconverted, so its runtime
                                // type must already fit the parameter for Invoke to succeed.
                                argumentValues[paramInfo.Position] = param.Value;
                            }
                            if (param.Value != null)
                                NZDebug.Verbose(paramInfo.Position + " => " + argumentValues[paramInfo.Position].ToString());
                            else
                                NZDebug.Verbose(paramInfo.Position + " => null");
                        }
                    }
                    // A last parameter named exactly "callback" is filled with a delegate that
                    // turns the method's result into an NZRawResult for the caller. This name
                    // check is case-sensitive, unlike the other name matching. The callback's
                    // generic arity picks CreateAction1 or CreateAction2.
                    if (methodInfo.GetParameters().Length > 0 &&
                        methodInfo.GetParameters().Last().Name == "callback")
                    {
                        var callbackParameter = methodInfo.GetParameters().Last();
                        var responseKey = "";

                        // If present, the ResponseIdAttribute id names the key under which
                        // CreateAction2 nests response content; otherwise the key stays empty.
                        var attribute = (ResponseIdAttribute)methodInfo.GetCustomAttributes(typeof(ResponseIdAttribute), true).FirstOrDefault();
                        if (attribute != null)
                            responseKey = attribute.id;
                        
                        NZDebug.Verbose("ResponseKey : " + responseKey);
                        var callbackGenerics = callbackParameter.ParameterType.GetGenericArguments().Length;
                        object callbackDelegate = null;
                        if (callbackGenerics == 1)
                        {
                            // The action factories are generic, so they are closed over the
                            // callback's type arguments at runtime. GetMethod finds them by name
                            // only because they are public.
                            callbackDelegate = typeof(InterfaceBrokerNative)
                                .GetMethod("CreateAction1")
                                .MakeGenericMethod(callbackParameter.ParameterType.GetGenericArguments()[0])
                                .Invoke(this, new object[] { callback, responseKey });
                        }
                        else if (callbackGenerics == 2)
                        {
                            callbackDelegate = typeof(InterfaceBrokerNative)
                                .GetMethod("CreateAction2")
                                .MakeGenericMethod(callbackParameter.ParameterType.GetGenericArguments()[0], callbackParameter.ParameterType.GetGenericArguments()[1])
                                .Invoke(this, new object[] { callback, responseKey });
                        }
                        // The delegate always takes the last slot and overwrites anything a
                        // content key bound there. If the callback has neither one nor two type
                        // arguments, the slot gets null.
                        argumentValues[argumentValues.Length-1] = callbackDelegate;
                    }
                    // A static method is invoked with no instance. Invoke wraps its exceptions in
                    // TargetInvocationException, which is logged, rethrown and turned into an
                    // error result by AsynchronousRequest.
                    if (methodInfo.IsStatic)
                    {
                        NZDebug.Verbose("StaticMethod");
                        try {
                            methodInfo.Invoke(null, argumentValues);
                            return;
                        }
                        catch (Exception e) {
                            NZDebug.Error("Exception from ValrinorImpl");
                            throw e;
                        }
                    }
                    else if (methodInfo.DeclaringType.IsSubclassOf(typeof(ValrinorImpl.SDK.NZObject<string, System.Object>)))
                    {
                        // An instance method on an NZObject subclass runs on an object rebuilt
                        // from the request. When content has keys, the value of the first key as
                        // enumerated must be a dictionary and becomes the constructor argument.
                        // For example, {"user": {...}} constructs from the inner {...}.
                        NZDebug.Verbose("InstanceMethod");
                        NZDebug.Verbose(NZJson.ObjectToJson(req.content));
                        if (req.content.Keys.Count != 0) {
                            req.content = (Dictionary<string, System.Object>)req.content[req.content.Keys.First()];
                        }
                        var instance = methodInfo.DeclaringType
                                                .GetConstructor(new Type[] { typeof(Dictionary<string, System.Object>) })
                                                .Invoke(new System.Object[] { req.content });
                        if (instance == null)
                            NZDebug.Warning("Failed to create instance");
                        methodInfo.Invoke(instance, argumentValues);
                        return;
                    }
                    else
                    {
                        // Any other declaring type needs a public parameterless constructor. A
                        // fresh instance is made for each request, so no instance state carries
                        // between calls.
                        var instance = Activator.CreateInstance(methodInfo.DeclaringType);
                        NZDebug.Verbose((instance).ToString());
                        methodInfo.Invoke(instance, argumentValues);
                        return;
                    }
                }
                else
                {
                    // With no matching method, the name is read as a property accessor. A "get" or
                    // "set" prefix is stripped, and an "is" prefix is kept but treated as a read.
                    // For example, "getUserId" finds UserId and "isLoggedIn" finds isLoggedIn. A
                    // name with none of these prefixes is treated as a write.
                    var refinedName = method;
                    var isGetter = false;
                    if (refinedName.StartsWith("get"))
                    {
                        refinedName = refinedName.Substring(3);
                        isGetter = true;
                    }
                    else if (refinedName.StartsWith("is"))
                    {
                        isGetter = true;
                    }
                    else if (refinedName.StartsWith("set"))
                    {
                        refinedName = refinedName.Substring(3);
                    }
                    // Properties are matched among public instance and static members, ignoring
                    // case.
                    var propertyInfo = type.GetProperties(
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static).Where(x => string.Compare(x.Name, refinedName, true) == 0)
                        .FirstOrDefault();
                    if (propertyInfo != null)
                    {
                        NZDebug.Verbose("RefinedName : " + refinedName + " / isGetter : " + isGetter);
                        System.Object value = null;
                        if (isGetter)
                        {
                            // An instance property is read from an object constructed with
                            // req.content as its single constructor argument.
                            if (propertyInfo.GetGetMethod().IsStatic)
                                value = propertyInfo.GetValue(null, null);
                            else
                            {
                                var instance = Activator.CreateInstance(propertyInfo.DeclaringType, new object[] { req.content });
                                value = propertyInfo.GetValue(instance, null);
                            }
                            // NZObject values are flattened to their dictionary form before being
                            // returned.
                            if (value is ValrinorImpl.SDK.NZObject<string, System.Object>)
                                value = (Dictionary<string, System.Object>)((ValrinorImpl.SDK.NZObject<string, System.Object>)value).GetDictionary();

                            var callResult = new Dictionary<string, System.Object>();
                            // The result is keyed by the property name unless ResponseIdAttribute
                            // overrides it; for example, property UserId yields {"UserId": value}.
                            var responseKey = GetResponseKey(propertyInfo);
                            callResult[responseKey] = value;

                            NZDebug.Verbose("ResponseKey : " + responseKey);
                            NZDebug.Verbose("ResponseContent : " + NZJson.ObjectToJson(value));
                            NZDebug.Verbose("ResponseContent : " + NZJson.ObjectToJson(callResult));
                            var callResultObject = NZRawResult.CreateFromRawData(NZResult.NZResultCode.Success, "", callResult, null);
                            // Property reads invoke callback directly on the current thread, while
                            // method results go through the main-thread queue in the action
                            // factories.
                            callback(callResultObject);
                        }
                        else
                        {
                            // A write takes the value of the first content entry, whatever its
                            // key, and replies with an empty success result. Empty content makes
                            // First throw.
                            if (propertyInfo.GetSetMethod().IsStatic) {
                                propertyInfo.SetValue(null, req.content.First().Value, null);
                            }
                            else {
                                var instance = Activator.CreateInstance(propertyInfo.DeclaringType, new object[] { req.content });
                                propertyInfo.SetValue(instance, req.content.First().Value, null);
                            }
                            callback(NZRawResult.CreateFromRawData(NZResult.NZResultCode.Success, "", new Dictionary<string, System.Object>(), null));
                        }
                        return;
                    }
                }
            }
            // Reached when no assembly yields both a matching type and a matching member. A type
            // that matches but has no matching member passes the search on to the next assembly.
            throw new NotImplementedException("Implementation Not Found : " + scheme);
        }

        /// <summary>
        /// Returns the member name, replaced by ResponseIdAttribute.id when that attribute is
        /// present, including an inherited one.
        /// </summary>
        private string GetResponseKey(MemberInfo member)
        {
            var responseKey = member.Name;
            var attribute = (ResponseIdAttribute)member.GetCustomAttributes(typeof(ResponseIdAttribute), true).FirstOrDefault();
            if (attribute != null)
                responseKey = attribute.id;

            return responseKey;
        }

        private System.Object RefineObject(System.Object value)
        {
            if (value is ValrinorImpl.SDK.NZObject<string, System.Object>) {
                var nzObject = (ValrinorImpl.SDK.NZObject<string, System.Object>)value;
                return RefineResponse((Dictionary<string, System.Object>)nzObject.GetDictionary());
            }
            else if ( value.GetType().IsGenericType
                     && value.GetType().GetGenericArguments()[0].IsSubclassOf(typeof(ValrinorImpl.SDK.NZObject<string, System.Object>))) {
                var list = (List<System.Object>)value;
                var refinedList = new List<Dictionary<string, System.Object>>();
                foreach (var item in list) {
                    refinedList.Add((Dictionary<string, System.Object>)RefineObject(item));
                }
                return refinedList;
            }
            else {
                return value;
            }
        }

        private Dictionary<string, System.Object> RefineResponse(Dictionary<string, System.Object> value)
        {
            var refined = new Dictionary<string, System.Object>();
            foreach (var kv in value) {
                refined[kv.Key] = RefineObject(kv.Value);
            }
            return refined;
        }

        /// <summary>
        /// Builds the delegate for a one-argument callback, whose argument must be an NZResult. Its
        /// code, description and message are queued to the main thread with no content. A failed
        /// cast is only logged, so the caller's callback never fires in that case.
        /// </summary>
        public System.Object CreateAction1<T1>(System.Action<NZRawResult> callback, string responseKey)
        {
            Action<T1> closure = delegate(T1 x) {
                try {
                    var result = (ValrinorImpl.SDK.NZResult)(System.Object)x;
                    NZApplication.asyncManager.QueueOnMainThread(() => {
                        callback(NZRawResult.CreateFromRawData(result.code, result.description, null, result.message));
                    });
                }
                catch (Exception e) {
                    NZDebug.Exception(e);
                }
            };
            return closure;
        }

        /// <summary>
        /// Builds the delegate for a two-argument callback. x carries status as an NZResult, and y
        /// is the payload, normalised into a string-keyed dictionary before being queued to the
        /// main thread.
        /// </summary>
        public System.Object CreateAction2<T1, T2>(System.Action<NZRawResult> callback, string responseKey)
        {
            Action<T1, T2> closure = delegate(T1 x, T2 y) {
                try {
                    var result = (ValrinorImpl.SDK.NZResult)(System.Object)x;
                    NZDebug.Verbose(x.ToString());
                    NZDebug.Verbose(y.ToString());

                    Dictionary<string, System.Object> content = new Dictionary<string, System.Object>();
                    // An NZObject payload is round-tripped through JSON into a plain dictionary
                    // and then nested under responseKey when one is set; for example, key "user"
                    // yields {"user": {...}}.
                    if (y.GetType().IsSubclassOf(typeof(ValrinorImpl.SDK.NZObject<string, System.Object>))) {
                        NZDebug.Verbose("ResponseType : NZObject");
                        var contentObject = (ValrinorImpl.SDK.NZObject<string, System.Object>)(System.Object)y;
                        NZDebug.Verbose(NZJson.ObjectToJson((Dictionary<string, System.Object>)contentObject.GetDictionary()));
                        content = NZJson.JsonToObject<Dictionary<string, System.Object>>(NZJson.ObjectToJson((Dictionary<string, System.Object>)contentObject.GetDictionary()));
                        if (!string.IsNullOrEmpty(responseKey)) {
                            content = new Dictionary<string, System.Object>() {
                                { responseKey, content }
                            };
                        }
                    }
                    else if (y.GetType().IsGenericType 
                      && y.GetType().GetGenericArguments()[0].IsSubclassOf(typeof(ValrinorImpl.SDK.NZObject<string, System.Object>))) {
                        // Each list element is converted to a plain dictionary the same way, and
                        // the list is attached under responseKey when one is set.
                        NZDebug.Verbose("ResponseType : List<NZObject>");
                        var contentList = new List<System.Object>();

                        foreach (System.Object o in (System.Collections.IEnumerable)y) {
                            var obj = (ValrinorImpl.SDK.NZObject<string, System.Object>)o;
                            contentList.Add(NZJson.JsonToObject<Dictionary<string, System.Object>>(NZJson.ObjectToJson((Dictionary<string, System.Object>)obj.GetDictionary())));
                        }

                        if (!string.IsNullOrEmpty(responseKey)) {
                            content = new Dictionary<string, System.Object>() {
                                { responseKey, contentList }
                            };
                        }
                    }
                    else {
                        // Other payloads are nested under responseKey. Without a key they are
                        // serialised to JSON and read back as a dictionary, so their fields become
                        // top-level keys.
                        if (!string.IsNullOrEmpty(responseKey)) {
                            content = new Dictionary<string, System.Object>() {
                                { responseKey, y }
                            };
                        }
                        else
                            content = NZJson.JsonToObject<Dictionary<string, System.Object>>(NZJson.ObjectToJson(y));
                    }
                    // ToList snapshots the entries so values can be replaced during the loop
                    // without breaking the enumerator. Any top-level NZObject left in content is
                    // swapped for its dictionary.
                    foreach (var kv in content.ToList()) {
                        if (kv.Value is ValrinorImpl.SDK.NZObject<string, System.Object>) {
                            content[kv.Key] = (Dictionary<string, System.Object>)((ValrinorImpl.SDK.NZObject<string, System.Object>)kv.Value).GetDictionary();
                        }
                    }

                    NZDebug.Verbose(NZJson.ObjectToJson(content));
                    // A final JSON round trip gives the callback a separate copy of plain data.
                    // The callback runs later on the main thread through asyncManager, not on the
                    // thread that invoked the delegate.
                    NZApplication.asyncManager.QueueOnMainThread(() => {
                        callback(NZRawResult.CreateFromRawData(result.code, result.description, NZJson.JsonToObject<Dictionary<string, System.Object>>(NZJson.ObjectToJson(content)), result.message));
                    });
                }
                catch (Exception e) {
                    // Failures inside the delegate are logged and not rethrown to whoever invoked
                    // it.
                    NZDebug.Exception(e);
                }
            };
            return closure;
        }

        /// <summary>
        /// Always throws, because this broker handles requests only asynchronously, as
        /// isAsyncSupported reports.
        /// </summary>
        public NZRawResult SynchronousRequest<T>(NZRequestContext<T> ctx, NZRawRequest req)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Recognises three exact URIs, and any other uri is only logged. Each listener wraps its
        /// payload in a success result and invokes callback directly from within the listener, with
        /// no main-thread queueing.
        /// </summary>
        public void RegisterNotiHandler(string uri, System.Action<NZRawResult> callback) {
            NZDebug.Verbose("RegisterNotiHandler : " + uri);
            if (uri == "Noti://Session.notifyOnlinePushMessage") {
                ValrinorImpl.SDK.NZSession.RegisterOnlinePushListener(delegate(Dictionary<string,object> msg) {
                    callback(NZRawResult.CreateFromRawData(NZResult.NZResultCode.Success, "", new Dictionary<string, object>() {
                        { "message", msg }
                    }, null));
                });
            }
            else if (uri == "Noti://GameServer.notifyGameServerMessage") {
                ValrinorImpl.SDK.NZGameServer.RegisterGameServerMessageListener(delegate(string _uri, Dictionary<string,object> msg) {
                    callback(NZRawResult.CreateFromRawData(NZResult.NZResultCode.Success, "", new Dictionary<string, object>() {
                        { "uri", _uri },
                        { "message", msg }
                    }, null));
                });
            }
            else if (uri == "Noti://GameServer.notifyConnectionState") {
                // The connection state is sent as its enum name and the accompanying NZResult as
                // its dictionary. The outer result code is always Success.
                ValrinorImpl.SDK.NZGameServer.RegisterGameServerConnectionListener(delegate(ValrinorImpl.SDK.NZGameServer.NZGameServerConnectionState state, ValrinorImpl.SDK.NZResult result) {
                    callback(NZRawResult.CreateFromRawData(NZResult.NZResultCode.Success, "", new Dictionary<string, object>() {
                        { "connectionState", state.ToString() },
                        { "connectionResult", result.GetDictionary() }
                    }, null));
                });
            }
        }

        public void UnregisterNotiHandler(string uri) {
            NZDebug.Verbose("UnregisterNotiHandler : " + uri);
        }
    }
}

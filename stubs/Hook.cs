// Stand-in for MonoMod's Hook: Harmony detours the method, and its hooks run as a chain, the newest first.
using System.Linq.Expressions;
using System.Reflection;
using HarmonyLib;

namespace MonoMod.RuntimeDetour;

public class Hook
{
	static readonly Dictionary<MethodBase, List<(MethodInfo method, object target, Delegate orig)>> chains = [];
	[ThreadStatic] static bool callingOriginal;

	public Hook(MethodBase from, Delegate to) : this(from, to.Method, to.Target) { }

	public Hook(MethodBase from, MethodInfo to) : this(from, to, null) { }

	Hook(MethodBase from, MethodInfo to, object target)
	{
		if (!chains.TryGetValue(from, out var chain))
		{
			chains[from] = chain = [];
			var returnsValue = from is MethodInfo method && method.ReturnType != typeof(void);
			new Harmony(nameof(Hook)).Patch(from, new HarmonyMethod(typeof(Hook), returnsValue ? nameof(Prefix) : nameof(VoidPrefix)));
		}
		var below = chain.Count - 1;
		chain.Add((to, target, Orig(to.GetParameters()[0].ParameterType, next => Run(from, below, next))));
	}

	static bool Prefix(MethodBase __originalMethod, object __instance, object[] __args, ref object __result)
	{
		if (callingOriginal)
		{
			callingOriginal = false;
			return true;
		}
		__result = Run(__originalMethod, chains[__originalMethod].Count - 1, [__instance, .. __args]);
		return false;
	}

	static bool VoidPrefix(MethodBase __originalMethod, object __instance, object[] __args)
	{
		object result = null;
		return Prefix(__originalMethod, __instance, __args, ref result);
	}

	// Runs hook i of the chain on self and the arguments; below the oldest hook is the original body.
	static object Run(MethodBase from, int i, object[] selfAndArgs)
	{
		if (i < 0)
		{
			callingOriginal = true;
			return from.Invoke(selfAndArgs[0], selfAndArgs[1..]);
		}
		var (method, target, orig) = chains[from][i];
		return method.Invoke(target, [orig, .. selfAndArgs]);
	}

	// A delegate of the hook's orig type that hands its arguments on as one array.
	static Delegate Orig(Type type, Func<object[], object> next)
	{
		var invoke = type.GetMethod("Invoke");
		var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
		Expression call = Expression.Invoke(Expression.Constant(next), Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object)))));
		return Expression.Lambda(type, invoke.ReturnType == typeof(void) ? call : Expression.Convert(call, invoke.ReturnType), parameters).Compile();
	}
}

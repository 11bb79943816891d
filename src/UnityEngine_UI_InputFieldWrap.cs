/*
 * Exposes Unity's UI InputField component to Lua through the LuaInterface binding layer. Register
 * runs against one LuaState and, between BeginClass and EndClass, binds each Lua-visible name to
 * one static callback: methods through RegFunction, and properties through RegVar with a getter
 * and an optional setter. Every callback follows the Lua C-function contract. It reads its
 * arguments from the Lua stack at fixed positions, with the InputField at position 1, calls the
 * matching InputField member, pushes any result and returns how many values it pushed. Method
 * callbacks turn C# exceptions into Lua errors through toluaL_exception, while property callbacks
 * use luaL_error with a message that names the property when the target is nil.
 */
using System;

/// <summary>
/// Holds no fields. All state lives in the Lua stack handed to each callback and in the InputField
/// instances themselves, so the callbacks can run in any order and share nothing.
/// </summary>
public class UnityEngine_UI_InputFieldWrap
{
	/// <summary>
	/// The string names passed below are the only way Lua reaches these private callbacks. Renaming
	/// a string changes the API seen by Lua scripts without any compile error, and pointing a name
	/// at the wrong callback is also invisible to the compiler.
	/// </summary>
	public static void Register(LuaInterface.LuaState L)
	{
		// Opens the class table for InputField and names Selectable as its base type. Every
		// RegFunction and RegVar that follows is added to this table only because it runs before
		// EndClass, so new registrations must stay inside that span.
		L.BeginClass(typeof(UnityEngine.UI.InputField), typeof(UnityEngine.UI.Selectable), null);
		// MoveTextEnd and MoveTextStart both take the field plus one boolean, so Lua calls them as
		// field:MoveTextEnd(true). The colon form is what places the field at stack position 1.
		L.RegFunction("MoveTextEnd", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.MoveTextEnd));
		L.RegFunction("MoveTextStart", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.MoveTextStart));
		L.RegFunction("ScreenToLocal", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.ScreenToLocal));
		// The drag, pointer, select, submit and canvas callbacks registered here pass event
		// objects straight through. Lua can therefore drive the field's event handling by hand,
		// provided it holds a suitable event data object.
		L.RegFunction("OnBeginDrag", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.OnBeginDrag));
		L.RegFunction("OnDrag", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.OnDrag));
		L.RegFunction("OnEndDrag", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.OnEndDrag));
		L.RegFunction("OnPointerDown", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.OnPointerDown));
		L.RegFunction("ProcessEvent", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.ProcessEvent));
		L.RegFunction("OnUpdateSelected", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.OnUpdateSelected));
		L.RegFunction("ForceLabelUpdate", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.ForceLabelUpdate));
		L.RegFunction("Rebuild", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.Rebuild));
		L.RegFunction("LayoutComplete", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.LayoutComplete));
		L.RegFunction("GraphicUpdateComplete", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.GraphicUpdateComplete));
		L.RegFunction("ActivateInputField", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.ActivateInputField));
		L.RegFunction("OnSelect", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.OnSelect));
		L.RegFunction("OnPointerClick", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.OnPointerClick));
		L.RegFunction("DeactivateInputField", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.DeactivateInputField));
		L.RegFunction("OnDeselect", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.OnDeselect));
		L.RegFunction("OnSubmit", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.OnSubmit));
		// New is bound to a callback that raises a Lua error. Calling InputField.New() from Lua
		// fails instead of creating a component.
		L.RegFunction("New", new LuaInterface.LuaCSFunction(_CreateUnityEngine_UI_InputField));
		// These two names are Lua metamethods. __eq runs for Lua == between two wrapped values,
		// and __tostring runs for tostring(field) and print(field).
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(Lua_ToString));
		// Each RegVar pairs a getter with a setter. A null setter, as for isFocused, multiLine,
		// wasCanceled and out, makes that name read-only from Lua.
		L.RegVar("shouldHideMobileInput", new LuaInterface.LuaCSFunction(get_shouldHideMobileInput), new LuaInterface.LuaCSFunction(set_shouldHideMobileInput));
		L.RegVar("text", new LuaInterface.LuaCSFunction(get_text), new LuaInterface.LuaCSFunction(set_text));
		L.RegVar("isFocused", new LuaInterface.LuaCSFunction(get_isFocused), null);
		L.RegVar("caretBlinkRate", new LuaInterface.LuaCSFunction(get_caretBlinkRate), new LuaInterface.LuaCSFunction(set_caretBlinkRate));
		L.RegVar("caretWidth", new LuaInterface.LuaCSFunction(get_caretWidth), new LuaInterface.LuaCSFunction(set_caretWidth));
		L.RegVar("textComponent", new LuaInterface.LuaCSFunction(get_textComponent), new LuaInterface.LuaCSFunction(set_textComponent));
		L.RegVar("placeholder", new LuaInterface.LuaCSFunction(get_placeholder), new LuaInterface.LuaCSFunction(set_placeholder));
		L.RegVar("caretColor", new LuaInterface.LuaCSFunction(get_caretColor), new LuaInterface.LuaCSFunction(set_caretColor));
		L.RegVar("customCaretColor", new LuaInterface.LuaCSFunction(get_customCaretColor), new LuaInterface.LuaCSFunction(set_customCaretColor));
		L.RegVar("selectionColor", new LuaInterface.LuaCSFunction(get_selectionColor), new LuaInterface.LuaCSFunction(set_selectionColor));
		L.RegVar("onEndEdit", new LuaInterface.LuaCSFunction(get_onEndEdit), new LuaInterface.LuaCSFunction(set_onEndEdit));
		L.RegVar("onValueChanged", new LuaInterface.LuaCSFunction(get_onValueChanged), new LuaInterface.LuaCSFunction(set_onValueChanged));
		L.RegVar("onValidateInput", new LuaInterface.LuaCSFunction(get_onValidateInput), new LuaInterface.LuaCSFunction(set_onValidateInput));
		L.RegVar("characterLimit", new LuaInterface.LuaCSFunction(get_characterLimit), new LuaInterface.LuaCSFunction(set_characterLimit));
		L.RegVar("contentType", new LuaInterface.LuaCSFunction(get_contentType), new LuaInterface.LuaCSFunction(set_contentType));
		L.RegVar("lineType", new LuaInterface.LuaCSFunction(get_lineType), new LuaInterface.LuaCSFunction(set_lineType));
		L.RegVar("inputType", new LuaInterface.LuaCSFunction(get_inputType), new LuaInterface.LuaCSFunction(set_inputType));
		L.RegVar("keyboardType", new LuaInterface.LuaCSFunction(get_keyboardType), new LuaInterface.LuaCSFunction(set_keyboardType));
		L.RegVar("characterValidation", new LuaInterface.LuaCSFunction(get_characterValidation), new LuaInterface.LuaCSFunction(set_characterValidation));
		L.RegVar("readOnly", new LuaInterface.LuaCSFunction(get_readOnly), new LuaInterface.LuaCSFunction(set_readOnly));
		L.RegVar("multiLine", new LuaInterface.LuaCSFunction(get_multiLine), null);
		L.RegVar("asteriskChar", new LuaInterface.LuaCSFunction(get_asteriskChar), new LuaInterface.LuaCSFunction(set_asteriskChar));
		L.RegVar("wasCanceled", new LuaInterface.LuaCSFunction(get_wasCanceled), null);
		L.RegVar("caretPosition", new LuaInterface.LuaCSFunction(get_caretPosition), new LuaInterface.LuaCSFunction(set_caretPosition));
		L.RegVar("selectionAnchorPosition", new LuaInterface.LuaCSFunction(get_selectionAnchorPosition), new LuaInterface.LuaCSFunction(set_selectionAnchorPosition));
		L.RegVar("selectionFocusPosition", new LuaInterface.LuaCSFunction(get_selectionFocusPosition), new LuaInterface.LuaCSFunction(set_selectionFocusPosition));
		// Registered as a plain function rather than a property, so Lua calls it through the class
		// without a self argument to turn a Lua function into an OnValidateInput delegate.
		L.RegFunction("OnValidateInput", new LuaInterface.LuaCSFunction(UnityEngine_UI_InputFieldWrap.OnValidateInput));
		// Read-only, and its getter builds a new value on every read instead of returning a cached
		// one.
		L.RegVar("out", new LuaInterface.LuaCSFunction(get_out), null);
		// Closes the class table. Registrations made after this call would no longer belong to
		// InputField.
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int _CreateUnityEngine_UI_InputField(IntPtr L)
	{
		// luaL_error raises a Lua error and does not return normally. The return statement only
		// satisfies the int-returning Lua C-function signature, so an InputField must reach Lua
		// through some other path, such as a getter that pushes one.
		return LuaInterface.LuaDLL.luaL_error(L, "UnityEngine.UI.InputField class does not have a constructor function");
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int MoveTextEnd(IntPtr L)
	{
		// Stack layout is (field, shift). The count check runs first, so a call with a missing or
		// extra argument fails before the field is read.
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		// CheckObject verifies that position 1 holds an InputField. The property getters further
		// down instead cast the result of ToObject without this check.
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));
		// luaL_checkboolean requires a Lua boolean at position 2 and raises its own error
		// otherwise.
		bool shift = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);

		// Only the InputField call is guarded. Argument-check failures above raise Lua errors
		// directly and never reach toluaL_exception.
		try
		{
			obj.MoveTextEnd(shift);
		}
		catch (Exception e)
		{
			// toluaL_exception converts the C# exception into a Lua error. As with luaL_error, its
			// return value is what the callback hands back to Lua.
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		// Returning 0 tells Lua the call produced no results, so local r = field:MoveTextEnd(true)
		// leaves r as nil.
		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int MoveTextStart(IntPtr L)
	{
		// Mirror of MoveTextEnd with the same (field, shift) layout. The boolean is forwarded
		// unchanged to the field.
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));
		bool shift = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);

		try
		{
			obj.MoveTextStart(shift);
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ScreenToLocal(IntPtr L)
	{
		// Expects the field and one position. The result is pushed only when the InputField call
		// completed without throwing.
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));
		// Position 2 is read with ToVector2 rather than a Check call, so it gets no explicit type
		// check like the one position 1 receives.
		UnityEngine.Vector2 arg0 = LuaInterface.ToLua.ToVector2(L, 2);
		UnityEngine.Vector2 o;

		try
		{
			// o is assigned only inside the try. The catch returns, so o is definitely assigned
			// whenever the push below runs.
			o = obj.ScreenToLocal(arg0);
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		// Vector2 is a struct, so the pushed value is a copy of the result. Returning 1 makes it
		// the single Lua result.
		LuaInterface.ToLua.Push(L, o);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int OnBeginDrag(IntPtr L)
	{
		// The begin-drag, drag, end-drag and pointer-down callbacks share one layout. Position 2
		// must hold a PointerEventData checked by CheckObject, and nothing is returned to Lua.
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));
		// The cast cannot fail once CheckObject has accepted the value as a PointerEventData.
		UnityEngine.EventSystems.PointerEventData arg0 = (UnityEngine.EventSystems.PointerEventData)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));

		try
		{
			obj.OnBeginDrag(arg0);
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int OnDrag(IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));
		UnityEngine.EventSystems.PointerEventData arg0 = (UnityEngine.EventSystems.PointerEventData)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));

		try
		{
			obj.OnDrag(arg0);
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int OnEndDrag(IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));
		UnityEngine.EventSystems.PointerEventData arg0 = (UnityEngine.EventSystems.PointerEventData)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));

		try
		{
			obj.OnEndDrag(arg0);
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int OnPointerDown(IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));
		UnityEngine.EventSystems.PointerEventData arg0 = (UnityEngine.EventSystems.PointerEventData)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));

		try
		{
			obj.OnPointerDown(arg0);
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ProcessEvent(IntPtr L)
	{
		// Same two-argument layout, but position 2 must be a UnityEngine.Event rather than an
		// EventSystems event data object.
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));
		// The Event argument is named e, so the catch below names its exception ex to avoid a
		// clash. The error handling is otherwise the same as in the other wrappers.
		UnityEngine.Event e = (UnityEngine.Event)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.Event));

		try
		{
			obj.ProcessEvent(e);
		}
		catch (Exception ex)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, ex);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int OnUpdateSelected(IntPtr L)
	{
		// OnUpdateSelected, OnSelect, OnDeselect and OnSubmit accept BaseEventData at position 2.
		// A PointerEventData, which derives from BaseEventData, also passes that check.
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));
		UnityEngine.EventSystems.BaseEventData eventData = (UnityEngine.EventSystems.BaseEventData)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.EventSystems.BaseEventData));

		try
		{
			obj.OnUpdateSelected(eventData);
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ForceLabelUpdate(IntPtr L)
	{
		// Takes only the field, so the expected count is 1. An extra Lua argument is rejected
		// rather than silently ignored.
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));

		try
		{
			obj.ForceLabelUpdate();
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int Rebuild(IntPtr L)
	{
		// Layout is (field, update stage), where the stage is a CanvasUpdate enum value.
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));
		// CanvasUpdate is an enum. It arrives as a boxed object that CheckObject validates against
		// the enum type, and the cast then unboxes it.
		UnityEngine.UI.CanvasUpdate arg0 = (UnityEngine.UI.CanvasUpdate)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.UI.CanvasUpdate));

		try
		{
			obj.Rebuild(arg0);
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int LayoutComplete(IntPtr L)
	{
		// Pass-through with no arguments besides the field. GraphicUpdateComplete,
		// ActivateInputField and DeactivateInputField below follow the same one-value layout.
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));

		try
		{
			obj.LayoutComplete();
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int GraphicUpdateComplete(IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));

		try
		{
			obj.GraphicUpdateComplete();
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ActivateInputField(IntPtr L)
	{
		// Takes only the field. Any exception thrown while the field activates is reported to Lua
		// rather than escaping into native code.
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));

		try
		{
			obj.ActivateInputField();
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int OnSelect(IntPtr L)
	{
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));
		// BaseEventData check, so any event data derived from it is accepted at position 2.
		UnityEngine.EventSystems.BaseEventData eventData = (UnityEngine.EventSystems.BaseEventData)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.EventSystems.BaseEventData));

		try
		{
			obj.OnSelect(eventData);
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int OnPointerClick(IntPtr L)
	{
		// Unlike OnSelect, this wrapper demands a PointerEventData. A plain BaseEventData fails
		// the check at position 2.
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));
		UnityEngine.EventSystems.PointerEventData eventData = (UnityEngine.EventSystems.PointerEventData)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.EventSystems.PointerEventData));

		try
		{
			obj.OnPointerClick(eventData);
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int DeactivateInputField(IntPtr L)
	{
		// Takes only the field, matching ActivateInputField's layout.
		LuaInterface.ToLua.CheckArgsCount(L, 1);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));

		try
		{
			obj.DeactivateInputField();
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int OnDeselect(IntPtr L)
	{
		// Same (field, BaseEventData) layout as OnSelect.
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));
		UnityEngine.EventSystems.BaseEventData eventData = (UnityEngine.EventSystems.BaseEventData)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.EventSystems.BaseEventData));

		try
		{
			obj.OnDeselect(eventData);
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int OnSubmit(IntPtr L)
	{
		// Same (field, BaseEventData) layout as OnSelect and OnDeselect.
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		UnityEngine.UI.InputField obj = (UnityEngine.UI.InputField)LuaInterface.ToLua.CheckObject(L, 1, typeof(UnityEngine.UI.InputField));
		UnityEngine.EventSystems.BaseEventData eventData = (UnityEngine.EventSystems.BaseEventData)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.EventSystems.BaseEventData));

		try
		{
			obj.OnSubmit(eventData);
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		// Lua invokes the __eq metamethod with exactly two operands, which matches the count
		// checked here.
		LuaInterface.ToLua.CheckArgsCount(L, 2);
		// Both operands are fetched with ToObject and cast to UnityEngine.Object instead of
		// InputField, so the comparison does not depend on the operands being input fields.
		UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
		bool o;

		try
		{
			// Uses Unity's overloaded == for UnityEngine.Object. Under that operator a destroyed
			// object compares equal to null, so the result can differ from plain reference
			// identity.
			o = arg0 == arg1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}

		// Pushes a Lua boolean. Returning 1 makes it the result of the Lua == expression.
		LuaInterface.LuaDLL.lua_pushboolean(L, o);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int Lua_ToString(IntPtr L)
	{
		// No argument-count check here. Whatever sits at position 1 is converted.
		object obj = LuaInterface.ToLua.ToObject(L, 1);

		// A value that resolves to null produces nil rather than a string.
		if (obj != null)
		{
			// The text comes from the wrapped object's own ToString override.
			LuaInterface.LuaDLL.lua_pushstring(L, obj.ToString());
		}
		else
		{
			LuaInterface.LuaDLL.lua_pushnil(L);
		}

		// Both branches push exactly one value, so returning 1 holds on either path.
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_shouldHideMobileInput(IntPtr L)
	{
		// Getters read only position 1 and ignore anything beyond it. ToObject converts without a
		// type check, so when position 1 holds nil, o is null and the property read below throws.
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// Value-typed results are left unassigned while reference-typed ones start as null. Both
		// compile because the catch always returns, so ret is assigned whenever the push runs.
		bool ret;

		try
		{
			ret = o.shouldHideMobileInput;
		}
		catch (Exception e)
		{
			// The o == null test separates two failures. A null target yields the fixed message
			// that names the property, and any other exception forwards its own Message.
			// luaL_error raises, so the push below is skipped.
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index shouldHideMobileInput on a nil value" : e.Message);
		}

		LuaInterface.LuaDLL.lua_pushboolean(L, ret);
		// One value pushed, one result reported to Lua.
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_text(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		string ret = null;

		try
		{
			// The string is read once and then pushed.
			ret = o.text;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index text on a nil value" : e.Message);
		}

		LuaInterface.LuaDLL.lua_pushstring(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_isFocused(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			// Read-only in Lua because the registration gives isFocused no setter.
			ret = o.isFocused;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index isFocused on a nil value" : e.Message);
		}

		LuaInterface.LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_caretBlinkRate(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		float ret;

		try
		{
			ret = o.caretBlinkRate;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index caretBlinkRate on a nil value" : e.Message);
		}

		// The float widens to a Lua number on push. A stored 0.85f therefore reads back in Lua as
		// 0.8500000238418579 rather than exactly 0.85.
		LuaInterface.LuaDLL.lua_pushnumber(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_caretWidth(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		int ret;

		try
		{
			ret = o.caretWidth;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index caretWidth on a nil value" : e.Message);
		}

		// Pushed with lua_pushinteger because caretWidth is an int. The same holds for
		// characterLimit, caretPosition and both selection positions.
		LuaInterface.LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_textComponent(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.UI.Text ret = null;

		try
		{
			ret = o.textComponent;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index textComponent on a nil value" : e.Message);
		}

		// The cast selects the UnityEngine.Object overload of Push. The placeholder getter does
		// the same for its Graphic.
		LuaInterface.ToLua.Push(L, (UnityEngine.Object)ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_placeholder(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.UI.Graphic ret = null;

		try
		{
			ret = o.placeholder;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index placeholder on a nil value" : e.Message);
		}

		LuaInterface.ToLua.Push(L, (UnityEngine.Object)ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_caretColor(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.Color ret;

		try
		{
			ret = o.caretColor;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index caretColor on a nil value" : e.Message);
		}

		// Color is a struct, so Lua receives a copy. Changing its components in Lua does not
		// recolour the caret until the value is assigned back through caretColor.
		LuaInterface.ToLua.Push(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_customCaretColor(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			ret = o.customCaretColor;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index customCaretColor on a nil value" : e.Message);
		}

		LuaInterface.LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_selectionColor(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.Color ret;

		try
		{
			ret = o.selectionColor;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index selectionColor on a nil value" : e.Message);
		}

		LuaInterface.ToLua.Push(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_onEndEdit(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.UI.InputField.SubmitEvent ret = null;

		try
		{
			ret = o.onEndEdit;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index onEndEdit on a nil value" : e.Message);
		}

		// SubmitEvent is a class, so Lua receives the event instance the field holds. Listeners
		// added to it from Lua therefore attach to the field's own end-edit event.
		LuaInterface.ToLua.PushObject(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_onValueChanged(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.UI.InputField.OnChangeEvent ret = null;

		try
		{
			ret = o.onValueChanged;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index onValueChanged on a nil value" : e.Message);
		}

		// Same by-reference push as onEndEdit, here for the value-change event.
		LuaInterface.ToLua.PushObject(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_onValidateInput(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.UI.InputField.OnValidateInput ret = null;

		try
		{
			ret = o.onValidateInput;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index onValidateInput on a nil value" : e.Message);
		}

		// The cast to Delegate selects the delegate overload of Push.
		LuaInterface.ToLua.Push(L, (Delegate)ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_characterLimit(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		int ret;

		try
		{
			ret = o.characterLimit;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index characterLimit on a nil value" : e.Message);
		}

		LuaInterface.LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_contentType(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.UI.InputField.ContentType ret;

		try
		{
			ret = o.contentType;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index contentType on a nil value" : e.Message);
		}

		// Boxing to Enum selects the enum overload of Push. The lineType, inputType, keyboardType
		// and characterValidation getters use the same pattern.
		LuaInterface.ToLua.Push(L, (Enum)ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_lineType(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.UI.InputField.LineType ret;

		try
		{
			ret = o.lineType;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index lineType on a nil value" : e.Message);
		}

		LuaInterface.ToLua.Push(L, (Enum)ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_inputType(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.UI.InputField.InputType ret;

		try
		{
			ret = o.inputType;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index inputType on a nil value" : e.Message);
		}

		LuaInterface.ToLua.Push(L, (Enum)ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_keyboardType(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.TouchScreenKeyboardType ret;

		try
		{
			ret = o.keyboardType;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index keyboardType on a nil value" : e.Message);
		}

		LuaInterface.ToLua.Push(L, (Enum)ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_characterValidation(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.UI.InputField.CharacterValidation ret;

		try
		{
			ret = o.characterValidation;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index characterValidation on a nil value" : e.Message);
		}

		LuaInterface.ToLua.Push(L, (Enum)ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_readOnly(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			ret = o.readOnly;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index readOnly on a nil value" : e.Message);
		}

		LuaInterface.LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_multiLine(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			// multiLine has no setter registered, so Lua can only read it.
			ret = o.multiLine;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index multiLine on a nil value" : e.Message);
		}

		LuaInterface.LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_asteriskChar(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		char ret;

		try
		{
			ret = o.asteriskChar;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index asteriskChar on a nil value" : e.Message);
		}

		// The char goes out through lua_pushnumber as its UTF-16 code unit. A '*' therefore reads
		// in Lua as the number 42, not as a one-character string.
		LuaInterface.LuaDLL.lua_pushnumber(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_wasCanceled(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		bool ret;

		try
		{
			// wasCanceled is read-only from Lua.
			ret = o.wasCanceled;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index wasCanceled on a nil value" : e.Message);
		}

		LuaInterface.LuaDLL.lua_pushboolean(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_caretPosition(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		int ret;

		try
		{
			// The caret index is pushed as a Lua integer.
			ret = o.caretPosition;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index caretPosition on a nil value" : e.Message);
		}

		LuaInterface.LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_selectionAnchorPosition(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		int ret;

		try
		{
			ret = o.selectionAnchorPosition;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index selectionAnchorPosition on a nil value" : e.Message);
		}

		LuaInterface.LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_selectionFocusPosition(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		int ret;

		try
		{
			ret = o.selectionFocusPosition;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index selectionFocusPosition on a nil value" : e.Message);
		}

		LuaInterface.LuaDLL.lua_pushinteger(L, ret);
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_shouldHideMobileInput(IntPtr L)
	{
		// Setters expect the field at position 1 and the new value at position 2, and push
		// nothing, so they return 0.
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// The value is checked before the try. A wrong type raises luaL_checkboolean's own error
		// instead of the nil-target message below.
		bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);

		try
		{
			o.shouldHideMobileInput = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index shouldHideMobileInput on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_text(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// CheckString validates position 2 before the assignment. A non-string value fails here
		// and never reaches the field.
		string arg0 = LuaInterface.ToLua.CheckString(L, 2);

		try
		{
			o.text = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index text on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_caretBlinkRate(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// luaL_checknumber yields a double that the cast narrows to float. A value such as 0.1 is
		// therefore stored as the nearest float.
		float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);

		try
		{
			o.caretBlinkRate = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index caretBlinkRate on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_caretWidth(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// The cast truncates toward zero, so 2.9 sets a width of 2 and -1.5 sets -1.
		int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);

		try
		{
			o.caretWidth = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index caretWidth on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_textComponent(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// CheckUnityObject validates position 2 against Text. The placeholder setter accepts any
		// Graphic, which is broader than Text.
		UnityEngine.UI.Text arg0 = (UnityEngine.UI.Text)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.UI.Text));

		try
		{
			o.textComponent = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index textComponent on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_placeholder(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// Any Graphic passes the check here, not only Text.
		UnityEngine.UI.Graphic arg0 = (UnityEngine.UI.Graphic)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.UI.Graphic));

		try
		{
			o.placeholder = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index placeholder on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_caretColor(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// ToColor reads position 2 as a Color struct, and the assignment copies that value into
		// the field.
		UnityEngine.Color arg0 = LuaInterface.ToLua.ToColor(L, 2);

		try
		{
			o.caretColor = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index caretColor on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_customCaretColor(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// Boolean toggle, read with the same check as the other boolean setters.
		bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);

		try
		{
			o.customCaretColor = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index customCaretColor on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_selectionColor(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// Same Color conversion as the caretColor setter.
		UnityEngine.Color arg0 = LuaInterface.ToLua.ToColor(L, 2);

		try
		{
			o.selectionColor = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index selectionColor on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_onEndEdit(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// Assigns a whole SubmitEvent object rather than adding a listener to the existing one.
		// Lua code that only wants an extra callback should go through the getter instead.
		UnityEngine.UI.InputField.SubmitEvent arg0 = (UnityEngine.UI.InputField.SubmitEvent)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.UI.InputField.SubmitEvent));

		try
		{
			o.onEndEdit = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index onEndEdit on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_onValueChanged(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// Replaces the value-change event object itself, in the same way the onEndEdit setter
		// replaces its event.
		UnityEngine.UI.InputField.OnChangeEvent arg0 = (UnityEngine.UI.InputField.OnChangeEvent)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.UI.InputField.OnChangeEvent));

		try
		{
			o.onValueChanged = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index onValueChanged on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_onValidateInput(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.UI.InputField.OnValidateInput arg0 = null;
		// The Lua type at position 2 selects the conversion. A Lua function is wrapped into a new
		// OnValidateInput delegate, and anything else must already be a delegate object of that
		// type.
		LuaInterface.LuaTypes funcType2 = LuaInterface.LuaDLL.lua_type(L, 2);

		if (funcType2 != LuaInterface.LuaTypes.LUA_TFUNCTION)
		{
			 // CheckObject raises a Lua error when the value is neither a function nor an
			 // OnValidateInput delegate. Because this runs before the try, that error is not
			 // replaced by the nil-target message.
			 arg0 = (UnityEngine.UI.InputField.OnValidateInput)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.UI.InputField.OnValidateInput));
		}
		else
		{
			// ToLuaFunction takes a handle to the Lua function, and DelegateFactory builds a C#
			// delegate around it. The as cast leaves arg0 null if the factory returns a delegate
			// of another type.
			LuaInterface.LuaFunction func = LuaInterface.ToLua.ToLuaFunction(L, 2);
			arg0 = DelegateFactory.CreateDelegate(L, typeof(UnityEngine.UI.InputField.OnValidateInput), func) as UnityEngine.UI.InputField.OnValidateInput;
		}

		try
		{
			// The field keeps the delegate, so its validator calls the Lua function for as long as
			// this assignment stands.
			o.onValidateInput = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index onValidateInput on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_characterLimit(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// Truncation as in set_caretWidth, so a Lua value of 10.7 sets a limit of 10.
		int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);

		try
		{
			o.characterLimit = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index characterLimit on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_contentType(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// Enum setters take the boxed enum at position 2 through CheckObject and unbox it with the
		// cast. lineType, inputType, keyboardType and characterValidation follow the same pattern.
		UnityEngine.UI.InputField.ContentType arg0 = (UnityEngine.UI.InputField.ContentType)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.UI.InputField.ContentType));

		try
		{
			o.contentType = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index contentType on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_lineType(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.UI.InputField.LineType arg0 = (UnityEngine.UI.InputField.LineType)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.UI.InputField.LineType));

		try
		{
			o.lineType = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index lineType on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_inputType(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.UI.InputField.InputType arg0 = (UnityEngine.UI.InputField.InputType)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.UI.InputField.InputType));

		try
		{
			o.inputType = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index inputType on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_keyboardType(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// keyboardType uses the engine-level TouchScreenKeyboardType enum rather than an enum
		// nested in InputField.
		UnityEngine.TouchScreenKeyboardType arg0 = (UnityEngine.TouchScreenKeyboardType)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.TouchScreenKeyboardType));

		try
		{
			o.keyboardType = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index keyboardType on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_characterValidation(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		UnityEngine.UI.InputField.CharacterValidation arg0 = (UnityEngine.UI.InputField.CharacterValidation)LuaInterface.ToLua.CheckObject(L, 2, typeof(UnityEngine.UI.InputField.CharacterValidation));

		try
		{
			o.characterValidation = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index characterValidation on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_readOnly(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// Boolean checked before the try, as in the other boolean setters.
		bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);

		try
		{
			o.readOnly = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index readOnly on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_asteriskChar(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// The number is cast to char, so Lua 42 sets '*'. A fractional value is truncated first,
		// and the getter returns the same code as a number.
		char arg0 = (char)LuaInterface.LuaDLL.luaL_checknumber(L, 2);

		try
		{
			o.asteriskChar = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index asteriskChar on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_caretPosition(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// Truncated to int before assignment, so 3.99 places the caret at index 3.
		int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);

		try
		{
			o.caretPosition = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index caretPosition on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_selectionAnchorPosition(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// Same truncation as set_caretPosition. The anchor is set independently of the focus
		// position.
		int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);

		try
		{
			o.selectionAnchorPosition = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index selectionAnchorPosition on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_selectionFocusPosition(IntPtr L)
	{
		UnityEngine.UI.InputField o = (UnityEngine.UI.InputField)LuaInterface.ToLua.ToObject(L, 1);
		// Same truncation as set_caretPosition. The focus is set independently of the anchor
		// position.
		int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);

		try
		{
			o.selectionFocusPosition = arg0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.luaL_error(L, o == null ? "attempt to index selectionFocusPosition on a nil value" : e.Message);
		}

		return 0;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_out(IntPtr L)
	{
		// Each read creates a new LuaOut<InputField> instance, so two reads of out never return
		// the same object.
		LuaInterface.ToLua.PushOut(L, new LuaInterface.LuaOut<UnityEngine.UI.InputField>());
		return 1;
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int OnValidateInput(IntPtr L)
	{
		// CheckLuaFunction requires a Lua function at position 1. There is no self argument, so
		// Lua calls this as InputField.OnValidateInput(fn).
		LuaInterface.LuaFunction func = LuaInterface.ToLua.CheckLuaFunction(L, 1);
		// Builds the delegate in the same way as set_onValidateInput's function branch, so the
		// result can later be assigned to onValidateInput.
		System.Delegate ret = DelegateFactory.CreateDelegate(L, typeof(UnityEngine.UI.InputField.OnValidateInput), func);
		// Pushed through the delegate overload. Returning 1 makes the delegate the only result.
		LuaInterface.ToLua.Push(L, ret);
		return 1;
	}
}

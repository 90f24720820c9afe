using Gssoft.Gscad.ApplicationServices;
using Gssoft.Gscad.DatabaseServices;
using Gssoft.Gscad.EditorInput;
using Gssoft.Gscad.GraphicsInterface;
using Gssoft.Gscad.Runtime;
using Core = Gssoft.Gscad.ApplicationServices.Core;
using Exception = Gssoft.Gscad.Runtime.Exception;

/// <summary>
/// Command-line prompts against the active document's editor.
/// </summary>
internal sealed class PromptHelper
{
	public static int PromptInt(string message, int defaultValue)
	{
		Editor editor = Core.Application.DocumentManager.MdiActiveDocument.Editor;
		PromptIntegerOptions promptOptions = new PromptIntegerOptions(message)
		{
			AllowNegative = false,
			AllowNone = false,
			AllowZero = false,
			DefaultValue = defaultValue,
			UseDefaultValue = true
		};
		PromptIntegerResult integerResult;
		do
		{
			// Keeps prompting until a valid positive integer is entered. Cancelling aborts the
			// command with a UserBreak exception.
			integerResult = editor.GetInteger(promptOptions);
			if (integerResult.Status == PromptStatus.Cancel)
			{
				throw new Exception(ErrorStatus.UserBreak);
			}
		}
		while (integerResult.Status != PromptStatus.OK);
		return integerResult.Value;
	}

	public static double PromptDouble(string message, double defaultValue)
	{
		Editor editor = Core.Application.DocumentManager.MdiActiveDocument.Editor;
		PromptDoubleOptions promptOptions = new PromptDoubleOptions(message)
		{
			DefaultValue = defaultValue,
			UseDefaultValue = true,
			AllowNegative = false,
			AllowZero = false
		};
		PromptDoubleResult doubleResult = editor.GetDouble(promptOptions);
		// Returns 0.0 on cancel or any other status. Since zero itself cannot be entered, callers
		// can treat 0.0 as "no value".
		if (doubleResult.Status != PromptStatus.OK)
		{
			return 0.0;
		}
		return doubleResult.Value;
	}

	/// <summary>
	/// Only lightweight polylines can be picked, because the filter uses DXF code 0 for entity
	/// type. Returns null when the selection does not complete.
	/// </summary>
	public static ObjectId[] SelectLwPolylines(string message)
	{
		Editor editor = Core.Application.DocumentManager.MdiActiveDocument.Editor;
		TypedValue[] filterList = new TypedValue[1]
		{
			new TypedValue((int)DxfCode.Start, "LWPOLYLINE")
		};
		SelectionFilter filter = new SelectionFilter(filterList);
		PromptSelectionOptions promptSelectionOptions = new PromptSelectionOptions();
		promptSelectionOptions.MessageForAdding = message;
		promptSelectionOptions.AllowDuplicates = false;
		PromptSelectionResult selection = editor.GetSelection(promptSelectionOptions, filter);
		if (selection.Status == PromptStatus.Error)
		{
			return null;
		}
		if (selection.Status == PromptStatus.Cancel)
		{
			return null;
		}
		if (selection.Status != PromptStatus.OK)
		{
			return null;
		}
		return selection.Value.GetObjectIds();
	}
}

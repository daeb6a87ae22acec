using WeltaVan;

/// <summary>
/// The controller picture of the Ouya: its O, U and A buttons labelled with the Select, Other
/// and Cancel actions of the active context.
/// </summary>
public class ControllerContext : ControllerContextBase<ControllerContext.ContextValues>
{
	/// <summary>
	/// The actions of one context; a null one is not offered.
	/// </summary>
	public class ContextValues
	{
		public ContextValue Select;
		public ContextValue Cancel;
		public ContextValue Other;
	}

	public ControllerContext()
	{
		AddLabel(Controls.Select, InputMappingsOld.Button.SELECT.OuyaButton(), 0);
		AddLabel(Controls.Other, InputMappingsOld.Button.OTHER.OuyaButton(), 1);
		AddLabel(Controls.Cancel, InputMappingsOld.Button.CANCEL.OuyaButton(), 2);
	}
}

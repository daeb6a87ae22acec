using UnityEngine;
using WeltaVan;

public partial class Tutorial
{
  /// <summary>
  /// Makes the page's child named label a clickable button that fires control. While the event
  /// screen is added the button shows only when the control has a label, so "Prev" hides on the
  /// first page; on the last page Select exits, so "Next" then leaves the tutorial.
  /// </summary>
  private void SetupButtonPage(EventScreen eventScreen, Controls.Control control, string label)
  {
    GameObject button = Parent.transform.Child(label).gameObject;
    new Button(new VelrotoWrapper(button), () => control.Trigger.Notify());
    eventScreen.WhileAdded.Add(() => control.Available.AddObserver(text => button.SetActive(!text.IsNullOrEmpty())));
  }
}

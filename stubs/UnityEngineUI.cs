// Stand-in for Unity's UI controls (UnityEngine.UI): a value set from code calls nothing; the
// example does the UI's wiring. Not Unity's code.
namespace UnityEngine.UI {
  public class Slider : Behaviour {
    public float value;
    public bool interactable = true;
  }

  public class Dropdown : Behaviour {
    public int value;
    public bool interactable = true;
  }
}

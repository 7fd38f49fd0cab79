using UnityEngine;

/// <summary>
/// Marks the cargo box; only its type is used, by the CargoBoxTouched message.
/// </summary>
public class CargoControl : MonoBehaviour
{
}

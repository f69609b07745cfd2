/*
 * MonoBehaviour that only holds a reference to a Button assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelloScreen : MonoBehaviour
{
    public Button HelloButton;
}

// Stand-in for the Standard Assets image effect GrayscaleEffect: a behaviour holding its shader; renders nothing.
using UnityEngine;

public class GrayscaleEffect : MonoBehaviour
{
    public Shader shader;
}

// Stand-in for Unity's UnityEngine.Time (plain; StubEngine.RunFrame sets it).
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
    }
}

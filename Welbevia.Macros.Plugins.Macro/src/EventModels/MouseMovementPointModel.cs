/*
 * Plain data for one point of a pointer path: a type code, X and Y, and a delay.
 */
namespace Welbevia.Macros.Plugins.Macro.EventModels
{
    internal class MouseMovementPointModel
    {
        public uint Type  {  get; set; }

        public int X { get; set; }

        public int Y { get; set; }

        public int Delay { get; set; }

        public MouseMovementPointModel() { }
    }
}

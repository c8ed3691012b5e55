namespace Ixtelin.Welbevia.Common { public enum EffectType { None, Static, Spectrum } }

/*
 * Pairs an effects code and a parameters code into a value key that tells built materials apart,
 * with value equality, a hash and an "effects:params" text form that prefixes built material
 * names.
 */
using System;

namespace TORRIREX.SpriteToolkit
{
    [Serializable]
    public struct MaterialRef
    {
        public int effectsRef;
        public int paramsRef;
        public MaterialRef(int effects, int parameters)
        {
            this.effectsRef = effects;
            this.paramsRef = parameters;
        }
        public override int GetHashCode()
        {
            // Example: (1, 2) hashes to (391 + 1) * 23 + 2 = 9018.
            return (17 * 23 + effectsRef) * 23 + paramsRef;
        }
        public override string ToString()
        {
            return $"{effectsRef}:{paramsRef}";
        }
        public override bool Equals(object obj)
        {
            return obj is MaterialRef && this == (MaterialRef)obj;
        }
        public static bool operator ==(MaterialRef x, MaterialRef y)
        {
            return x.effectsRef == y.effectsRef && x.paramsRef == y.paramsRef;
        }
        public static bool operator !=(MaterialRef x, MaterialRef y)
        {
            return !(x == y);
        }
    }
}

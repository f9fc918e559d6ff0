/*
 * Three protobuf-net contract values, numbered 0 to 2, for preflop diagram layouts.
 */
using ProtoBuf;

namespace ZenreVex.Model;

[ProtoContract]
public enum PreflopDiagramSizes
{
	NoGridNoAbbreviations,
	GridNoAbbreviations,
	Abbreviations
}

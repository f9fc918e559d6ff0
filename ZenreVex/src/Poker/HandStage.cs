/*
 * Two protobuf-net contract values: Preflop is 0 and Postflop is 1.
 */
using ProtoBuf;

namespace ZenreVex.Poker;

[ProtoContract]
public enum HandStage
{
	Preflop,
	Postflop
}

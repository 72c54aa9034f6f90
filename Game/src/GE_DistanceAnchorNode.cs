// A distance marker along a track piece (GE_TrackPiece.distanceNodeList); only its position is
// read.
public class GE_DistanceAnchorNode : MGBaseObject
{
}

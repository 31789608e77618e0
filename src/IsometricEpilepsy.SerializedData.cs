namespace IsometricEpilepsy.SerializedData
{
}

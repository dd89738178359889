/// <summary>
/// Eleven note kinds; testNote is value zero, so it is the default NoteType.
/// </summary>
public enum NoteType
{
    testNote,
    guardNote,
    naroNote,
    utilityNote,
    howToPlay,
    workerNote,
    safeCodeNote,
    managerNote,
    analysisNote,
    derangedNote,
    clearanceNote
}

/*
 * Loads integer positions from a .bssp resource and returns the step between consecutive
 * positions, wrapping from the last back to the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class bsSpritePosition
{
    public bsSpritePosition() { }
    //ロード処理
    public bsSpritePosition(string path) { LoadFile(path); }

    List<Vector2> positionList = new List<Vector2>();

    public int PositionCount { get { return positionList.Count; } }

    public bool LoadFile(string path)
    {
        bsFile file = new bsFile();
        file.FolderType = bsFolderType.Resource;
        if (!file.Open(path + ".bssp", bsFileOpenMode.ReadBinary))
        {
            bsDebug.LogError("bsSpritePosition::LoadFile not found file " + path);
            return false;
        }

        // After the header string come a count and that many x, y integer pairs. The list is
        // replaced only after this check, so a failed load keeps the previous positions.
        if (file.ReadString() != ("bsSpritePositionFile"))
        {
            bsDebug.LogError("bsSpritePosition::LoadFile " + path);
            file.Close();
            return false;
        }

        positionList = new List<Vector2>();
        int count = file.ReadInt();
        for (int i = 0; i < count; ++i)
        {
            positionList.Add(new Vector2(file.ReadInt(), file.ReadInt()));
        }

        file.Close();

        return true;
    }

    public Vector2 GetPosition(int index)
    {
        if (index == 0) { return Vector2.zero; }
        // With positions p0, p1, p2: index 1 gives p1 - p0, 3 wraps to p0 - p2, and 4 gives p1 -
        // p0 again. Any nonzero index needs at least one position because of the modulo.
        if (index % PositionCount == 0) { return positionList[0] - positionList[PositionCount - 1]; }

        return positionList[index % PositionCount] - positionList[index % PositionCount - 1];
    }
}

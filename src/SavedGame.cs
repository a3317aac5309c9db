/*
 * Persists a game in progress as one JSON string in SecuredPlayerPrefs under a versioned key.
 * check removes data from another version, records the current version and reports whether a save
 * exists. load pushes the stored state into Board, NextBlock, Block and GameMenu, and save gathers
 * the same fields back. Both walk the board with i outer and j inner, so the flat arrays line up.
 * reset deletes the current save.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Text;
using DG.Tweening;

public class SavedGame
{

    /// <summary>
    /// Changing this makes check delete saves stored under the old version's key.
    /// </summary>
    static int savedGameVersion = 2;
    public static string savedGametag = "savedGame";
    public static string savedGameKey = savedGametag + savedGameVersion;

    public static bool check()
    {
        // With no version recorded, only the unversioned tag key is removed.
        if (!SecuredPlayerPrefs.HasKey("savedGameVersion"))
        {
            SecuredPlayerPrefs.DeleteKey(savedGametag);
        }
        else if (savedGameVersion != SecuredPlayerPrefs.GetInt("savedGameVersion"))
        {
            // For example, a stored version 1 removes "savedGame1".
            SecuredPlayerPrefs.DeleteKey(savedGametag + SecuredPlayerPrefs.GetInt("savedGameVersion"));
        }
        // Recording the version means the next check takes neither branch.
        SecuredPlayerPrefs.SetInt("savedGameVersion", savedGameVersion);
        savedGameKey = savedGametag + savedGameVersion;
        return SecuredPlayerPrefs.HasKey(savedGameKey);
    }

    static JSONObject gameJson;

    public static void load()
    {
        if (SecuredPlayerPrefs.HasKey(savedGameKey))
        {
            gameJson = JSONObject.Create(SecuredPlayerPrefs.GetString(savedGameKey));

            JSONObject boardJson = gameJson.GetField("board");
            int count = 0;
            // Cell (i, j) reads flat index i*sizeY + j; with sizeY 10, cell (2,3) reads entry 23.
            // The board size must match the one used when saving.
            for (int i = 0; i < Board.instance.sizeX; i++)
            {
                for (int j = 0; j < Board.instance.sizeY; j++)
                {
                    Board.instance.allCells[i, j].setVisual((int)boardJson[count].i, true);
                    count++;
                }
            }

            JSONObject boardItemJson = gameJson.GetField("boardItems");
            JSONObject boardItemstarsJson = null;
            // Star sprites are optional, and cells keep their current sprite when the field is
            // missing.
            if (gameJson.HasField("boardStarItems"))
            {
                boardItemstarsJson = gameJson.GetField("boardStarItems");
            }
            count = 0;
            for (int i = 0; i < Board.instance.sizeX; i++)
            {
                for (int j = 0; j < Board.instance.sizeY; j++)
                {
                    Board.instance.allCells[i, j].setItemType((int)boardItemJson[count].i);
                    if (boardItemstarsJson != null)
                    {
                        Board.instance.allCells[i, j].imageFull.setSprite((int)boardItemstarsJson[count].i);
                    }
                    count++;
                }
            }

            JSONObject blockJson = gameJson.GetField("block");

            GameMenu.instance.pocoScore = (int)blockJson.GetField("pocoScore").i;
            // The extra poco fields exist only when pocoScore is not -1, mirroring save.
            if (GameMenu.instance.pocoScore != -1)
            {
                GameMenu.instance.pocoName = blockJson.GetField("pocoUsername").str;
                GameMenu.instance.pocoFBid = blockJson.GetField("pocoFBid").str;
                GameMenu.instance.pocoState = (int)blockJson.GetField("pocoState").i;
            }

            // Each generate call follows a setCurrentRotation with that block's own saved
            // rotation, next block first, then the current one.
            int nextBlockRotation = (int)gameJson.GetField("nextBlockRotation").i;
            BlockTypes.setCurrentRotation(nextBlockRotation);
            NextBlock.instance.generate((int)gameJson.GetField("nextBlockId").i);

            BlockTypes.setCurrentRotation((int)blockJson.GetField("rotateId").i);
            Block.instance.blockCounter = (int)blockJson.GetField("blockCounter").i;
            Block.instance.generate((int)blockJson.GetField("id").i);

            GameMenu.instance.reviveCount = (int)gameJson.GetField("reviveCount").i;

            GameMenu.instance.skipCount = (int)gameJson.GetField("skip").i;
            GameMenu.instance.skipText.text = "" + GameMenu.instance.skipCount;

            GameMenu.instance.flipCount = (int)gameJson.GetField("rotate").i;
            GameMenu.instance.flipText.text = "" + GameMenu.instance.flipCount;

            GameMenu.instance.score = (int)gameJson.GetField("score").i;
            GameMenu.instance.scoreText.text = GameMenu.instance.score + "";
        }
    }

    public static void save()
    {
        // Nothing is written before blockCounter reaches 2, and any existing save is left as it
        // is.
        if (Block.instance.blockCounter < 2)
        {
            return;
        }
        gameJson = new JSONObject(JSONObject.Type.OBJECT);

        JSONObject boardJson = new JSONObject(JSONObject.Type.OBJECT);
        for (int i = 0; i < Board.instance.sizeX; i++)
        {
            for (int j = 0; j < Board.instance.sizeY; j++)
            {
                boardJson.Add(Board.instance.allCells[i, j].getVisual());
            }
        }
        gameJson.AddField("board", boardJson);

        JSONObject boardItemJson = new JSONObject(JSONObject.Type.OBJECT);
        JSONObject boardItemstarsJson = new JSONObject(JSONObject.Type.OBJECT);
        for (int i = 0; i < Board.instance.sizeX; i++)
        {
            for (int j = 0; j < Board.instance.sizeY; j++)
            {
                boardItemJson.Add(Board.instance.allCells[i, j].currentItem);
                // Star sprite numbers are stored in a parallel list with the same index as the
                // item types.
                boardItemstarsJson.Add(Board.instance.allCells[i, j].imageFull.getSpriteNo());
            }
        }
        gameJson.AddField("boardItems", boardItemJson);
        gameJson.AddField("boardStarItems", boardItemstarsJson);


        JSONObject blockJson = new JSONObject(JSONObject.Type.OBJECT);
        blockJson.AddField("id", Block.instance.getCurrentBlockId());
        blockJson.AddField("rotateId", BlockTypes.getCurrentRotation());
        blockJson.AddField("blockCounter", Block.instance.blockCounter);
        // pocoScore is always written; -1 means the name, id and state fields are omitted.
        blockJson.AddField("pocoScore", GameMenu.instance.pocoScore);
        if (GameMenu.instance.pocoScore != -1)
        {
            blockJson.AddField("pocoUsername", GameMenu.instance.pocoName);
            blockJson.AddField("pocoFBid", GameMenu.instance.pocoFBid);
            blockJson.AddField("pocoState", GameMenu.instance.pocoState);
        }
        gameJson.AddField("block", blockJson);

        gameJson.AddField("nextBlockId", NextBlock.instance.currentId);
        gameJson.AddField("nextBlockRotation", NextBlock.instance.currentRotation);

        gameJson.AddField("reviveCount", GameMenu.instance.reviveCount);
        gameJson.AddField("skip", GameMenu.instance.skipCount);
        gameJson.AddField("rotate", GameMenu.instance.flipCount);
        gameJson.AddField("score", GameMenu.instance.score);

        // The whole state overwrites the single key in one string.
        SecuredPlayerPrefs.SetString(savedGameKey, gameJson.ToString());
    }

    public static void reset()
    {
        // Only the current version's key is removed.
        SecuredPlayerPrefs.DeleteKey(savedGameKey);
    }

}

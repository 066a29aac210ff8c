/*
 * Records a candidate swap between two board cells together with its hint direction. On creation
 * it scores the swap by asking the origin cell how many tokens would match if the destination's
 * token were there.
 */
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class ValidMoviment
{
    public BoardTab Origem;
    public BoardTab Destino;
    public int QtdeMatch;
    public HintArrowDirection HintArrowDirection;
    public ValidMoviment(BoardTab _origem, BoardTab _destino, HintArrowDirection _direction)
    {
        Origem = _origem;
        Destino = _destino;
        HintArrowDirection = _direction;
        UpdateQtdeMatch();
    }

    public void UpdateName()
    {

    }

    public void UpdateQtdeMatch()
    {
        QtdeMatch = Origem.CheckCombinadosComSeEstiverComOutroToken(Destino.Token);
        UpdateName();
    }
}

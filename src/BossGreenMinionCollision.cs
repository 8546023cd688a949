using UnityEngine;
using DG.Tweening;
public class BossGreenMinionCollision : MonoBehaviour
{
    public bool IsGrounded { get; private set; } /// se estiver no chao atualiza o valor para true

    [SerializeField] private Collider2D colliderr; /// cria a variavel do colisor2d

    private BossGreen bossGreen;
    private void Awake()
    {
        // Needs a BossGreen in the scene, or VerifyIfGrounded will hit a null reference.
        bossGreen = FindObjectOfType<BossGreen>();
    }
    public void VerifyIfGrounded(Collider2D collider) /// metodo que verifica se esta colidindo no chao
    {
        // This only ever sets the flag to true. The layer mask comes from the BossGreen data.
        if (IsGrounded == false && Physics2D.IsTouchingLayers(colliderr, bossGreen.bossGreenData.whatIsGround))
        { /// se o personagem n estiver no chao e estiver colidindo com o chao tente o seguinte
            // A contact counts as ground only at or below the collider's lower edge,
            // plus a 0.02 tolerance. Example: center y 1.0, extents y 0.5
            // gives a limit of 0.52, so a point at 0.5 passes.
            if (collider.ClosestPoint(colliderr.bounds.center).y <= (colliderr.bounds.center.y - colliderr.bounds.extents.y + 0.02f))
            { /// se o ponto mais proximo estiver na base do colisor ou abaixo dela
                IsGrounded = true; /// se o ponto mais proximo tiver colidindo
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    { /// metodo interno que se passa algum objeto pelo rigidbody inicia a invocacao do metodo visto na linha anterior
        if (collision.collider.gameObject.layer == (int)GameMaster.Layers.GroundLayer)
        { /// se a camada do collider for igual a 8 verifique se esta no chao
            VerifyIfGrounded(collision.collider);
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        if (collision.collider.gameObject.layer == (int)GameMaster.Layers.GroundLayer)
        { /// se a camada do colisor for igual a 8 verifique se esta no chao
            VerifyIfGrounded(collision.collider);
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.collider.gameObject.layer == (int)GameMaster.Layers.GroundLayer)
        {
            IsGrounded = false;
        }
    }
}

// Skeletons of the Trivia scene (job 28): the round's panels on "Canvas_Trivias" and the prize
// roulette, whose slots are wedges around the wheel's centre under an arrow at the top.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Skeletons
    {
        /// <summary>Slots on the wheel: one for each slot of the server's roulette.</summary>
        const int RouletteSlots = 6;
        const float RouletteRadius = 100f;

        static void Trivia(SkeletonBuilder b)
        {
            var canvas = SceneCanvas(b, typeof(Canvas), typeof(InterfaceActions));

            var trivias = b.Root("Canvas_Trivias", typeof(Canvas), typeof(TriviaManager), typeof(CurrentTrivia));
            var mgr = trivias.GetComponent<TriviaManager>();
            mgr.triviaMaxTimeSeconds = 60;
            mgr.headerGo = b.Child(trivias, "Header");
            mgr.availableTriviaText = Label(b, mgr.headerGo, "Disponibles");
            mgr.bottomText = Label(b, mgr.headerGo, "BottomText");
            mgr.juagerTriviaBtn = b.Child(mgr.headerGo, "Jugar", typeof(Button));
            mgr.aS = b.Child(trivias, "Audio", typeof(AudioSource)).GetComponent<AudioSource>();

            // The questions: text, timer, media and the four options.
            var current = trivias.GetComponent<CurrentTrivia>();
            mgr.preguntasPanel = b.Child(trivias, "Preguntas");
            current.preguntaUIText = Label(b, mgr.preguntasPanel, "Pregunta");
            mgr.triviaTimeText = Label(b, mgr.preguntasPanel, "Tiempo");
            mgr.mediaImg = b.Child(mgr.preguntasPanel, "Media", typeof(RawImage)).GetComponent<RawImage>();
            mgr.videoImg = b.Child(mgr.preguntasPanel, "Video", typeof(RawImage));
            mgr.mediaPlayer = b.Child(mgr.videoImg, "VideoPlayer", typeof(MediaPlayerCtrl)).GetComponent<MediaPlayerCtrl>();
            mgr.playAudioBtn = b.Child(mgr.preguntasPanel, "PlayAudio", typeof(Button));
            mgr.playVideoBtn = b.Child(mgr.preguntasPanel, "PlayVideo", typeof(Button));
            // The options stay active beside the panel: Clear reads their texts before the panel opens.
            var opciones = b.Child(trivias, "Opciones");
            current.botones = new List<GameObject>();
            for (int i = 1; i <= 4; i++)
            {
                var opcion = b.Child(opciones, "Opcion" + i, typeof(Image), typeof(Button));
                Label(b, opcion, "Text");
                current.botones.Add(opcion);
            }
            mgr.timeIsUpGO = b.Child(trivias, "TiempoAgotado");
            Label(b, mgr.timeIsUpGO, "Text").text = "Tiempo agotado";

            // The end of the round: won (save the credits or spin), lost. The panels' labels stand
            // for their art, so that a session shows which one is open.
            mgr.finTriviaGO = b.Child(trivias, "FinTrivia");
            mgr.triviaGanadaGO = b.Child(mgr.finTriviaGO, "Ganada");
            Label(b, mgr.triviaGanadaGO, "Text").text = "Ganada";
            b.Child(mgr.triviaGanadaGO, "GuardarCreditos", typeof(Button));
            b.Child(mgr.triviaGanadaGO, "GirarRuleta", typeof(Button));
            mgr.triviaPerdidaGO = b.Child(mgr.finTriviaGO, "Perdida");
            Label(b, mgr.triviaPerdidaGO, "Text").text = "Perdida";
            b.Child(mgr.triviaPerdidaGO, "OtraTrivia", typeof(Button));
            mgr.creditosGuardadosGo = b.Child(trivias, "CreditosGuardados");
            Label(b, mgr.creditosGuardadosGo, "Text").text = "Creditos guardados";

            // The roulette: slot i turned by i sixths of a turn, its coloured wedge (named after the
            // slot's id by FillSlots) holding the icon.
            mgr.ruletaPanel = b.Child(trivias, "Ruleta");
            mgr.rouletteGO = b.Child(mgr.ruletaPanel, "Rueda", typeof(Image), typeof(Button), typeof(Rigidbody2D));
            mgr.rouletteGO.GetComponent<Rigidbody2D>().angularDrag = 1.5f;
            float half = 180f / RouletteSlots * Mathf.Deg2Rad;
            Vector2 left = new Vector2(-Mathf.Sin(half), Mathf.Cos(half)) * RouletteRadius;
            for (int i = 0; i < RouletteSlots; i++)
            {
                var slot = b.Child(mgr.rouletteGO, "Slot" + i);
                slot.transform.localEulerAngles = new Vector3(0, 0, -360f / RouletteSlots * i);
                var wedge = b.Child(slot, "Color", typeof(Image), typeof(PolygonCollider2D));
                wedge.GetComponent<PolygonCollider2D>().points = new[] { Vector2.zero, left, new Vector2(0, RouletteRadius), new Vector2(-left.x, left.y) };
                b.Child(wedge, "Icon", typeof(Image));
            }
            mgr.rouletteArrowGO = b.Child(mgr.ruletaPanel, "Flecha", typeof(PolygonCollider2D));
            mgr.rouletteArrowGO.GetComponent<PolygonCollider2D>().points = new[]
                { new Vector2(-3, RouletteRadius + 10), new Vector2(3, RouletteRadius + 10), new Vector2(0, RouletteRadius - 10) };
            mgr.girarBtnGO = b.Child(mgr.ruletaPanel, "Girar", typeof(Button));
            mgr.continuarBtnGO = b.Child(mgr.ruletaPanel, "Continuar", typeof(Button));
            mgr.rouletteSignText = Label(b, mgr.ruletaPanel, "Cartel");
        }
    }
}

/*
 * Holds a user id and one text field for each tutorial section, all kept as strings; nothing here
 * checks or converts their values.
 */
using UnityEngine;

public class TutorialData {

        public string userID;
        public string tutoEdit;
        public string tutoRanking;
        public string tutoPremium;
        public string tutoPaquete;
        public string tutoCreditos;

        public string tutorialHome;
        public string tutorialDesafios;
        public string tutorialIntercambios;
        public string tutorialFiguritas;
        public string tutorialNotificaciones;
        public string tutorialLogros;
        public string tutorialPerfil;

}

C     SUM OF THE SQUARE ROOTS OF THE POSITIVE ELEMENTS OF X
      SUBROUTINE SUMSQ(X, N, TOTAL)
      DIMENSION X(N)
      INTEGER N, COUNT
      REAL TOTAL
      TOTAL = 0.0
      COUNT = 0
      DO 10 I = 1, N
         IF (X(I) .GT. 0.0) THEN
            TOTAL = TOTAL +
     1              SQRT(X(I))
            COUNT = COUNT + 1
         ELSE
            X(I) = 0.0
         END IF
   10 CONTINUE
      CALL REPORT(TOTAL, COUNT)
      WRITE(*,*) TOTAL
      RETURN
      END
